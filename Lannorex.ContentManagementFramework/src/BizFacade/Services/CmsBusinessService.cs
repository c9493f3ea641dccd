/*
 * Base classes for CMS entity services. The two-parameter class stamps tracking data on
 * ITrackingEntityObject entities before create and update, then defers to the base handlers. The
 * int-keyed subclass also persists the CmsEntityMeta records held by CmsComplexEntityObject
 * entities. After the base Add, Save or Remove, it adds, saves or removes each meta through
 * MetaService. It does so only when both the entity and the current ICmsContext have
 * UseBuiltInFlow set.
 */
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
    public abstract class CmsBusinessService<TEntity, TKey> : BaseBusinessService<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : System.IComparable<TKey>, System.IEquatable<TKey>
    {
        protected override void OnCreating(EntityPreEventArgs<TEntity, TKey> e)
        {
            Guard.ArgumentNotNull(e, "EntityPreEventArgs");

            // Entities that don't implement ITrackingEntityObject go to the base handler
            // untouched.
            if (e.Entity is ITrackingEntityObject)
            {
                TrackingEntityObjectMediator.TrackEntity(e.Entity as ITrackingEntityObject);
            }

            base.OnCreating(e);
        }

        protected override void OnUpdating(EntityPreEventArgs<TEntity, TKey> e)
        {
            Guard.ArgumentNotNull(e, "EntityPreEventArgs");

            if (e.Entity is ITrackingEntityObject)
            {
                TrackingEntityObjectMediator.TrackEntity(e.Entity as ITrackingEntityObject);
            }

            base.OnUpdating(e);
        }
    }

    public abstract class CmsBusinessService<T> : CmsBusinessService<T, int>
        where T : class, IEntityObject<int>, new()
    {
        IEntityBusinessService<CmsEntityMeta, int> _entityMetaService;

        /// <summary>
        /// Created lazily on first access and then reused. Subclasses may override this to supply
        /// another meta service.
        /// </summary>
        protected virtual IEntityBusinessService<CmsEntityMeta, int> MetaService
        {
            get
            {
                if (_entityMetaService == null)
                {
                    _entityMetaService = new BusinessServiceFacade<CmsEntityMeta, int>();
                }
                return _entityMetaService;
            }
        }

        /// <summary>
        /// Resolved from the locator on every access, not stored.
        /// </summary>
        protected ICmsContext CmsContext { get { return DependencyServiceLocator.Current.GetInstance<ICmsContext>(); } }

        public override void Add(T entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            // Metas are written after the base Add, so they read entityObject.Id as it stands
            // after that call.
            base.Add(entityObject);

            // For entities that are not CmsComplexEntityObject the cast gives null and
            // IsUseBuildInFlow returns false, so only the base Add happens.
            var complexEntity = entityObject as CmsComplexEntityObject;

            if (!IsUseBuildInFlow(complexEntity))
                return;
            
            IList<CmsEntityMeta> metaList = complexEntity.Metas;
            foreach (var entityMeta in metaList)
            {
                // Metas that are not new are skipped here, unlike in Save.
                if (entityMeta.IsNew)
                {
                    entityMeta.EntityId = entityObject.Id;
                    MetaService.Add(entityMeta);
                }
            }
            complexEntity.Metas = metaList;
        }

        public override void Save(T entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            // As in Add, new metas get the owner id; existing ones keep their EntityId.
            base.Save(entityObject);

            var complexEntity = entityObject as CmsComplexEntityObject;
            if (!IsUseBuildInFlow(complexEntity))
                return;
            
            IList<CmsEntityMeta> metaList = complexEntity.Metas;
            
            foreach (var entityMeta in metaList)
            {                
                if (entityMeta.IsNew)
                {
                    entityMeta.EntityId = entityObject.Id;
                    MetaService.Add(entityMeta);
                }
                else
                {
                    // Every existing meta is saved again, whether or not it changed.
                    MetaService.Save(entityMeta);
                }
            }
        }

        public override void Remove(T entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            base.Remove(entityObject);

            var complexEntity = entityObject as CmsComplexEntityObject;


            if (!IsUseBuildInFlow(complexEntity))
                return;
            
            IList<CmsEntityMeta> metaList = complexEntity.Metas;
            foreach (var entityMeta in metaList)
            {
                // Only metas with IsCreated set are removed. Afterwards Metas is set to null
                // whatever state its items were in.
                if (entityMeta.IsCreated)
                {
                    MetaService.Remove(entityMeta);
                }
            }
            complexEntity.Metas = null;
        }

        private bool IsUseBuildInFlow(CmsComplexEntityObject entityObject)
        {
            // Both flags must be true: the entity's own UseBuiltInFlow and the context's. If
            // either is false, all meta handling is skipped.
            return entityObject != null && entityObject.UseBuiltInFlow && CmsContext.UseBuiltInFlow;
        }
    }
}
