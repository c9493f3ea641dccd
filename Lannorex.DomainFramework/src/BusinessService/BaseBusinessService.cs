/*
 * Generic base service that sits between callers and an entity repository. Each create, update or
 * delete is wrapped in pre-events, validation, a state check, a unit-of-work scope, a cache update
 * and post-events. Each query first tries the cache; on a miss it reads the repository and may
 * write the result back. Writes go through Add, Save or Remove, which share EditEntity and then
 * InternalEdit; reads go through GetOneFromCache or GetListFromCache, and list reads then pass
 * through RegisterResultCallback. The repository, validation facade and successor list are
 * resolved on first use and reused, the cache facade is kept only once it reports a defined cache,
 * and CanCaching decides once whether caching applies at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Common.Logging;
using Lannorex.DomainFramework.Common.Pipeline;
using Lannorex.DomainFramework.Configuration;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.ExpressionSlicers;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.Exceptions;
using Lannorex.DomainFramework.ValidationService;
using Lannorex.DomainFramework.Common.Exceptions;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// TEntity needs a parameterless constructor so Entity can hand out fresh instances. TKey must
    /// be comparable and equatable; keys are passed through to the repository and the cache key
    /// service without being inspected here.
    /// </summary>
    public abstract class BaseBusinessService<TEntity, TKey> : IEntityBusinessService<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Stays true until CanCaching first runs. After that the value stored in _canCaching is
        /// reused, so the caching decision is made once per service instance and never
        /// re-evaluated.
        /// </summary>
        private bool _isNeedToCheckForCaching = true;
        /// <summary>
        /// Defaults to false, so a service whose entity has no cache service behaves as fully
        /// uncached.
        /// </summary>
        private bool _canCaching;
        /// <summary>
        /// Every trace category is built from this name in the form "&lt;TypeName&gt;.
        /// BusinessService - &lt;action&gt;", so the trace output can be filtered per entity type
        /// and operation.
        /// </summary>
        private readonly string _typeName = typeof(TEntity).Name;
        /// <summary>
        /// Turned back into a Type by CanCaching when it looks for NoCachingAttribute on TEntity.
        /// </summary>
        private readonly RuntimeTypeHandle _typeHandle = typeof(TEntity).TypeHandle;

        /// <summary>
        /// Lazily filled backing fields for the virtual properties below. A derived class that
        /// overrides those properties does not use these fields at all.
        /// </summary>
        private IEntityDataRepository<TEntity, TKey> _entityDataRepository;
        private IEntityValidationService<TEntity> _entityValidationService;
        private IEntityCacheService<TEntity, TKey> _entityCacheService;

        /// <summary>
        /// Null until Successors is first read. After that it holds an ordered LINQ sequence over
        /// an already built list.
        /// </summary>
        private IEnumerable<IBusinessServiceEventsSuccessor<TEntity>> successors;
        /// <summary>
        /// Builds every cache key used in this class, from an entity, an id, or a description of
        /// the query plus the current slicer.
        /// </summary>
        private readonly ICacheKeyService _cacheKeyService = new CacheKeyFacade();

        /// <summary>
        /// Contains successors with IBusinestServiceEventsSuccessor for current entity type.
        /// </summary>
        protected IEnumerable<IBusinessServiceEventsSuccessor<TEntity>> Successors
        {
            // Resolution happens once per instance. Later reads return the stored sequence even if
            // container registrations change afterwards.
            get
            {
                if (successors == null)
                {
                    // HACK: шаблон содержит недостающее звено. Типизация доменных объектов построена по принципе: 
                    // если Car:ICar, Ford:Car, Mustang:Ford, Ranger:Ford, то IBusinessServiceEventsSuccessor<ICar> может обработать всесоытия для Car, Ford, Mustang, Ranger
                    // если в контейнер были зарегистрированы IBusinessServiceEventsSuccessor<Car>, IBusinessServiceEventsSuccessor<Ford>, IBusinessServiceEventsSuccessor<Mustang>, IBusinessServiceEventsSuccessor<Ranger>, то они не перехватят события ICar
                    // В данный момент пользователь вынужден регистрировать IBusinessServiceEventsSuccessor<ICar>, IBusinessServiceEventsSuccessor<Car>, IBusinessServiceEventsSuccessor<Ford>, IBusinessServiceEventsSuccessor<Mustang>, IBusinessServiceEventsSuccessor<Ranger> в контейнер
                    var list = new List<IBusinessServiceEventsSuccessor<TEntity>>();
                    // Only the interfaces TEntity implements are probed, including inherited ones;
                    // TEntity itself and its base classes are not. For an entity implementing ICar
                    // and IEntityObject<int>, the container is asked for
                    // IBusinessServiceEventsSuccessor<ICar> and
                    // IBusinessServiceEventsSuccessor<IEntityObject<int>>.
                    foreach (var p in typeof(TEntity).GetInterfaces())
                    {
                        var type = typeof(IBusinessServiceEventsSuccessor<>).MakeGenericType(p);
                        // Checking IsRegistered first means interfaces without a registered
                        // successor are silently skipped instead of being resolved.
                        if (DependencyServiceLocator.Current.IsRegistered(type))
                        {
                            list.Add(DependencyServiceLocator.Current.GetInstance(type) as IBusinessServiceEventsSuccessor<TEntity>);
                        }
                    }
                    // OrderBy is deferred, so the sort by Order reruns on each enumeration. It is
                    // ascending and stable, so successors with equal Order keep the order in which
                    // their interfaces were discovered.
                    successors = list.OrderBy(p => p.Order);
                }

                return successors;
            }
        }

        /// <summary>
        /// Entity data repository
        /// </summary>
        protected virtual IEntityDataRepository<TEntity, TKey> EntityDataRepository
        {
            get
            {
                // Resolved from the service locator on first access and reused. Every repository
                // call and every CacheOptions read in this class goes through this property.
                return _entityDataRepository ?? (_entityDataRepository = DependencyServiceLocator.Current.GetInstance<IEntityDataRepository<TEntity, TKey>>());
            }
        }

        /// <summary>
        /// Cache service
        /// </summary>
        protected virtual IEntityCacheService<TEntity, TKey> EntityCacheService
        {
            get
            {
                // A facade is kept only when it reports CacheIsDefined. Otherwise the field stays
                // null, the property returns null, and each later access builds and tests a new
                // facade.
                if (_entityCacheService == null)
                {
                    var cacheService = new CacheFacade<TEntity, TKey>();
                    if (cacheService.CacheIsDefined)
                    {
                        _entityCacheService = cacheService;
                    }
                }
                return _entityCacheService;
            }
        }

        /// <summary>
        /// Validation service
        /// </summary>
        protected virtual IEntityValidationService<TEntity> EntityValidationService
        {
            get
            {
                // Created on first access and reused. Validate is its only caller in this class.
                return _entityValidationService ?? (_entityValidationService = new ValidationFacade<TEntity>());
            }
        }

        /// <summary>
        /// True only when a cache service exists for the entity and TEntity carries no
        /// NoCachingAttribute. Callers still check the repository's CacheOptions separately, so
        /// both this flag and those options must allow caching before anything is read from or
        /// written to the cache.
        /// </summary>
        protected virtual bool CanCaching
        {
            get
            {
                if (_isNeedToCheckForCaching)
                {
                    if (EntityCacheService != null)
                    {
                        if (_typeName != null)
                        {
                            // This Attribute.GetCustomAttribute overload searches with inherit set
                            // to true. The type is rebuilt from the stored handle rather than from
                            // typeof each time.
                            var noCache = Attribute.GetCustomAttribute(Type.GetTypeFromHandle(_typeHandle), typeof (NoCachingAttribute)) as NoCachingAttribute;
                            if (DebugConfiguration.DfTraceSwitch.TraceInfo)
                            {
                                if (noCache != null)
                                {
                                    TraceListenerEx.WriteLine(string.Format("Entity: Type_{0} has NoCaching attribute", _typeName), string.Format("{0}. BusinessService - CanCaching", _typeName));        
                                }
                            }
                            // A found attribute turns caching off; its absence turns it on. This
                            // assignment runs only when a cache service exists.
                            _canCaching = noCache == null;
                        }
                    }
                    else
                    {
                        if (DebugConfiguration.DfTraceSwitch.TraceInfo)
                        {
                            if (_typeName != null)
                            {
                                TraceListenerEx.WriteLine(string.Format("Entity: Type_{0} hasn't configurated for caching", _typeName), string.Format("{0}. BusinessService - CanCaching", _typeName));
                            }
                        }
                    }
                    // Cleared on both branches, so a missing cache service is also remembered, and
                    // this property never retries even though EntityCacheService itself would.
                    _isNeedToCheckForCaching = false;
                }

                // Every cache read and write below is gated on this value first.
                return _canCaching;
            }
        }

        #region События

        /// <summary>
        /// Вызывается перед валидацией сущности
        /// </summary>
        public event EventHandler<ValidationEntityPreEventArgs<TEntity, TKey>> Validating;
        /// <summary>
        /// Вызывается до создания объекта в репозитории
        /// </summary>
        public event EventHandler<EntityPreEventArgs<TEntity, TKey>> Creating;
        /// <summary>
        /// Вызывается перед сохранением объекта в репозиторий
        /// </summary>
        public event EventHandler<EntityPreEventArgs<TEntity, TKey>> Updating;
        /// <summary>
        /// Вызывается перед удалением сущности из репозитория
        /// </summary>
        public event EventHandler<EntityPreEventArgs<TEntity, TKey>> Deleting;

        /// <summary>
        /// Вызывается после создания объекта в репозитории
        /// </summary>
        public event EventHandler<EntityEventArgs<TEntity, TKey>> Created;
        /// <summary>
        /// Вызывается после сохранения объекта в репозиторий
        /// </summary>
        public event EventHandler<EntityEventArgs<TEntity, TKey>> Updated;
        /// <summary>
        /// Вызывается после удаления объекта из репозитория
        /// </summary>
        public event EventHandler<EntityEventArgs<TEntity, TKey>> Deleted;

        /// <summary>
        /// Вызывается перед валидацией сущности
        /// </summary>
        protected virtual void OnValidating(ValidationEntityPreEventArgs<TEntity, TKey> e)
        {
            // Copying the delegate to a local before the null check means a handler removed on
            // another thread between the check and the call cannot cause a null invocation.
            var eventHandler = Validating;
            if (eventHandler != null)
            {
                if (DebugConfiguration.DfTraceSwitch.TraceInfo)
                {
                    if (e.Entity != null)
                    {
                        TraceListenerEx.WriteLine(string.Format("Raise validating event for entity: Id_{0};Type_{1}", e.Entity.Id, e.Entity.TypeParameter), string.Format("{0}. BusinessService - OnValidating", _typeName));
                    }
                }
                // Handlers may set Cancel on the args; Validate reads it afterwards to decide
                // whether to call the validation service.
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// Вызывается до действия над сущностью.
        /// </summary>
        /// <param name="e"></param>
        private void PreEvent(EntityPreEventArgs<TEntity, TKey> e, string eventName, EventHandler<EntityPreEventArgs<TEntity, TKey>> eventHandler, Func<IBusinessServiceEventsSuccessor<TEntity>, Func<TEntity, SuccessorResult>> sucessorAction)
        {
            // Subscribed handlers run first, then each successor in Order. The same args object is
            // shared, so a Cancel set by a handler reaches EditEntity but does not stop the
            // successors from running.
            ProcessHandler(e, eventName, eventHandler);

            foreach (var p in Successors)
            {
                // sucessorAction selects which successor method to call. For example, p =>
                // p.OnCreating yields p's OnCreating delegate, which is then invoked with the
                // entity from the args.
                var result = sucessorAction(p)(e.Entity);
                // The loop does not stop once a successor cancels. Each later successor still
                // runs, and its result is applied as well, so more than one Internal* action can
                // run for one call.
                ProcessSuccessorResult(e, result);
            }
        }

        /// <summary>
        /// Вызывается после действия над сущностью
        /// </summary>
        /// <param name="e"></param>
        private void PostEvent(EntityEventArgs<TEntity, TKey> e, string eventName, EventHandler<EntityEventArgs<TEntity, TKey>> eventHandler, Func<IBusinessServiceEventsSuccessor<TEntity>, Action<TEntity>> sucessorAction)
        {
            // Post-event successors return nothing, so they cannot cancel or redirect anything;
            // they only observe the completed action.
            ProcessHandler(e, eventName, eventHandler);

            // Successors run after the event handlers, in the same Order used for the pre-event.
            foreach (var p in Successors)
            {
                sucessorAction(p)(e.Entity);
            }
        }

        /// <summary>
        /// Осущетсвляет обработку события для обработчика
        /// </summary>
        /// <typeparam name="T">Тип события</typeparam>
        /// <param name="eventHandler">Обработчик</param>
        private void ProcessHandler<T>(T e, string eventName, EventHandler<T> eventHandler)
            where T : EntityEventArgs<TEntity, TKey>
        {
            // With no subscribers there is neither a trace nor a call. Successors are invoked by
            // PreEvent and PostEvent regardless of this check.
            if (eventHandler == null)
            {
                return;
            }

            if (DebugConfiguration.DfTraceSwitch.TraceInfo)
            {
                if (e.Entity != null)
                {
                    TraceListenerEx.WriteLine(
                        string.Format("Raise updating event for entity: Id_{0};Type_{1}", e.Entity.Id, e.Entity.TypeParameter),
                        string.Format("{0}. BusinessService - {1}", _typeName, eventName));
                }
            }

            // The handler receives this service as sender, so a handler can call back into it, for
            // example to load related entities.
            eventHandler(this, e);
        }

        /// <summary>
        /// Вызывается перед сохранением объекта в репозиторий
        /// </summary>
        protected virtual void OnUpdating(EntityPreEventArgs<TEntity, TKey> e)
        {
            // Pre-event for Save: Updating handlers first, then each successor's OnUpdating result
            // is applied through ProcessSuccessorResult.
            this.PreEvent(e, "OnUpdating", Updating, p => p.OnUpdating);
        }

        /// <summary>
        /// Вызывается после сохранения объекта в репозиторий
        /// </summary>
        protected virtual void OnUpdated(EntityEventArgs<TEntity, TKey> e)
        {
            this.PostEvent(e, "OnUpdated", Updated, p => p.OnUpdated);
        }

        /// <summary>
        /// Вызывается до создания объекта в репозитории
        /// </summary>
        protected virtual void OnCreating(EntityPreEventArgs<TEntity, TKey> e)
        {
            // Pre-event for Add. A successor answering Save here makes the entity go through the
            // repository's Save path instead of Add.
            this.PreEvent(e, "OnCreating", Creating, p => p.OnCreating);
        }

        /// <summary>
        /// Вызывается после создания объекта в репозитории
        /// </summary>
        protected virtual void OnCreated(EntityEventArgs<TEntity, TKey> e)
        {
            this.PostEvent(e, "OnCreated", Created, p => p.OnCreated);
        }

        /// <summary>
        /// Вызывается перед удалением сущности из репозитория
        /// </summary>
        protected virtual void OnDeleting(EntityPreEventArgs<TEntity, TKey> e)
        {
            // Pre-event for both Remove overloads. For removal by id, the args carry only Id.
            this.PreEvent(e, "OnDeleting", Deleting, p => p.OnDeleting);
        }


        /// <summary>
        /// Вызывается после удаления объекта из репозитория
        /// </summary>
        protected virtual void OnDeleted(EntityEventArgs<TEntity, TKey> e)
        {
            // Raised only after the repository removal and the cache update have finished.
            this.PostEvent(e, "OnDeleted", Deleted, p => p.OnDeleted);
        }

        /// <summary>
        /// Maps a successor's answer to an action. Add, Save and Delete run the matching Internal*
        /// method directly, which skips events, validation and the CanAdd/CanSave/CanRemove checks.
        /// They then set Cancel, so EditEntity neither runs its own action nor raises the
        /// post-event. Any value not listed leaves Cancel as it was.
        /// </summary>
        protected virtual void ProcessSuccessorResult(EntityPreEventArgs<TEntity, TKey> e, SuccessorResult result)
        {
            switch (result)
            {
                case SuccessorResult.Add:
                    InternalAdd(e.Entity);
                    // Setting Cancel after the action means Created is never raised for an entity
                    // a successor added itself.
                    e.Cancel = true;
                    break;
                // Example: during Add, a successor returning Save stores the entity through
                // InternalSave. Cancel then stops InternalAdd, and neither Created nor Updated is
                // raised.
                case SuccessorResult.Save:
                    InternalSave(e.Entity);
                    e.Cancel = true;

                    break;
                case SuccessorResult.Delete:
                    InternalRemove(e.Entity);
                    e.Cancel = true;
                    break;
                // Cancel alone blocks the pending write and runs no replacement action.
                case SuccessorResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }

        #endregion


        #region IEntityBusinessService<TEntity,TKey> Members

        /// <summary>
        /// Each read returns a new, unsaved instance; nothing here tracks or stores it.
        /// </summary>
        public virtual TEntity Entity { get { return new TEntity(); } }

        /// <summary>
        /// Method allows to determine current state of entity. If true entity can be saved.
        /// </summary>
        /// <param name="entityObject"></param>
        /// <returns></returns>
        protected virtual bool CanAdd(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            // Add is allowed only for entities whose IsNew is true.
            return entityObject.IsNew;
        }

        /// <summary>
        /// Method allows to determine current state of entity. If true entity can be saved.
        /// </summary>
        /// <param name="entityObject"></param>
        /// <returns></returns>
        protected virtual bool CanSave(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            // Save, like Remove, requires IsCreated. An entity that is only new fails this check,
            // and Save then throws BusinessProcessException.
            return entityObject.IsCreated;
        }

        /// <summary>
        /// Method allows to determine current state of entity. If true entity can be removed.
        /// </summary>
        /// <param name="entityObject"></param>
        /// <returns></returns>
        protected virtual bool CanRemove(TEntity entityObject)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");
            return entityObject.IsCreated;
        }

        /// <summary>
        /// Shared pipeline for Add, Save and Remove. The delegates supply the state rule, the
        /// combined repository and cache action, and the pre- and post-event for each operation.
        /// </summary>
        private void EditEntity(TEntity entityObject, string actionName, Func<TEntity, bool> canPerformAction, Action<TEntity> internalAction, Action<EntityPreEventArgs<TEntity, TKey>> onActionStarted, Action<EntityEventArgs<TEntity, TKey>> onActionCompleted)
        {
            Guard.ArgumentNotNull(entityObject, "entityObject");

            // Handle before event 
            var eventArgs = new EntityPreEventArgs<TEntity, TKey>{Entity = entityObject};
            // The pre-event runs before validation, so handlers and successors see the entity
            // unvalidated and can cancel or replace the action.
            onActionStarted(eventArgs);
            string category = string.Format("{0}. BusinessService - {1}", _typeName, actionName);
            // When not cancelled, the order is: validate (which raises Validating), check the
            // state rule, run the action, raise the post-event. A validation or state failure
            // throws before the repository is touched. The validation type comes from actionName:
            // "Save" gives Update, "Remove" gives Delete, and anything else, here "Add", gives
            // Create.
            if (!eventArgs.Cancel)
            {
                // Validate entity
                Validate(entityObject, actionName == "Save" ? ValidationActionType.Update : actionName == "Remove" ? ValidationActionType.Delete : ValidationActionType.Create);

                // Check business rules before action
                if (!canPerformAction(entityObject))
                {
                    Trace(string.Format("Can't {2} entity: Id_{0};Type_{1}", entityObject.Id, entityObject.TypeParameter, actionName), category);
                    // The exception carries the entity and the action name, such as "Save", so
                    // callers can tell which operation was refused.
                    throw new BusinessProcessException(entityObject, actionName);
                }
                // Reaching this point means the pre-event, validation and state rule have all
                // passed.
                Trace(string.Format("Entity: Id_{0};Type_{1} is passed to db level", entityObject.Id, entityObject.TypeParameter), category);
            
                // Perform action
                internalAction(entityObject);

                // Handle after event 
                onActionCompleted(eventArgs);
            }
            else
            {
                // A cancelled operation returns normally. The caller gets no signal apart from
                // this trace.
                Trace(string.Format("{2} canceled by external event for entity: Id_{0};Type_{1}", entityObject.Id, entityObject.TypeParameter, actionName), category);
            }
        }
        
        /// <summary>
        /// Adds entity to data repository.
        /// </summary>
        /// <param name="entityObject"></param>
        public virtual void Add(TEntity entityObject)
        {
            // Add is gated on IsNew, raises Creating and Created, and writes through InternalAdd.
            EditEntity(entityObject, "Add", CanAdd, InternalAdd, OnCreating, OnCreated);
        }

        /// <summary>
        /// Saves entity to data repository.
        /// </summary>
        /// <param name="entityObject"></param>
        public virtual void Save(TEntity entityObject)
        {
            // Save is gated on IsCreated, raises Updating and Updated, and writes through
            // InternalSave.
            EditEntity(entityObject, "Save", CanSave, InternalSave, OnUpdating, OnUpdated);
        }

        /// <summary>
        /// Removes entity from data repository.
        /// </summary>
        /// <param name="entityObject"></param>
        public virtual void Remove(TEntity entityObject)
        {
            // Remove is gated on IsCreated, raises Deleting and Deleted, and writes through
            // InternalRemove.
            EditEntity(entityObject, "Remove", CanRemove, InternalRemove, OnDeleting, OnDeleted);
        }
        
        /// <summary>
        /// Runs the repository action inside a unit-of-work scope, and updates the cache only after
        /// that scope is disposed. If the repository call or the disposal throws, the cache keeps
        /// its previous content.
        /// </summary>
        private void InternalEdit(TEntity entityObject, string actionName, Action<TEntity> internalAction, Action<string, TEntity> cacheAction)
        {
            string category = string.Format("{0}. BusinessService - {1}", _typeName, actionName);
            // The scope covers only the repository call; cache work happens outside it.
            using (new UnitOfWorkScope<TEntity>())
            {
                internalAction(entityObject);
            }
            #region Cache
            //update cache
            if (CanCaching)
            {
                // Writes touch the cache under any option other than NoCache, whereas the
                // expression and command queries store results only under FullCache.
                if (EntityDataRepository.CacheOptions != DataRepositoryCacheOptions.NoCache)
                {
                    // The key is built from the entity itself. A read-cached copy is replaced only
                    // if this overload of GenerateCacheKey produces the same key as the one
                    // FindOne(id) used.
                    string cacheKey = _cacheKeyService.GenerateCacheKey(entityObject);
                    Trace(string.Format("Entity: Id_{0};Type_{1} is passed to cache with key {2}", entityObject.Id, entityObject.TypeParameter, cacheKey), category);
                    Trace(string.Format("Entity: Id_{0};Type_{1} raises clear cache dependency for type {1}", entityObject.Id, entityObject.TypeParameter), category);
                    // cacheAction stores the entity for Add and Save, or removes the key for
                    // Remove.
                    cacheAction(cacheKey, entityObject);
                    // ClearDependency runs for every action, after the item itself has been
                    // updated.
                    EntityCacheService.ClearDependency(entityObject);
                }
                else
                {
                    Trace(string.Format("Entity: Id_{0};Type_{1} isn't passed to cache. Reason - cache option equals to NoCache", entityObject.Id, entityObject.TypeParameter), category);
                }
            }

            #endregion
        }

        /// <summary>
        /// Действия при добавлении сущности
        /// </summary>
        /// <param name="entityObject">Сущность</param>
        protected virtual void InternalAdd(TEntity entityObject)
        {
            // Add and Save both write the entity into the cache after the repository call; only
            // the repository method differs between them.
            InternalEdit(entityObject, "Add", x => EntityDataRepository.Add(x), (x, y) => EntityCacheService.AddItemToCache(x, y));
        }

        /// <summary>
        /// Действия при сохранении сущности 
        /// </summary>
        /// <param name="entityObject">Сущность</param>
        protected virtual void InternalSave(TEntity entityObject)
        {
            InternalEdit(entityObject, "Save", x => EntityDataRepository.Save(x), (x, y) => EntityCacheService.AddItemToCache(x, y));
        }

        /// <summary>
        /// Действия при удалении сущности
        /// </summary>
        /// <param name="entityObject">Сущность</param>
        protected virtual void InternalRemove(TEntity entityObject)
        {
            // The cache lambda ignores its entity argument and removes by key only.
            InternalEdit(entityObject, "Remove", x => EntityDataRepository.Remove(x), (x, y) => EntityCacheService.RemoveItemFromCache(x));
        }

        /// <summary>
        /// Removes entity from data repository by id.
        /// </summary>
        /// <param name="id"></param>
        public virtual void Remove(TKey id)
        {         
            // Removal by key skips validation and CanRemove, because no entity is loaded. The
            // pre-event args carry only Id, and successors are called with the args' Entity, which
            // this overload never sets.
            const string traceMethod = "Remove";
            string category = string.Format("{0}. BusinessService - {1}", _typeName, traceMethod);

            #region Before event
            var eventArgs = new EntityPreEventArgs<TEntity, TKey> { Id = id };
            OnDeleting(eventArgs);
            #endregion

            // Cancellation is honoured the same way as in EditEntity: no repository call, no cache
            // change, no Deleted event.
            if (!eventArgs.Cancel)
            {
                Trace(string.Format("Entity: Id_{0};Type_{1} is passed to db level", id, _typeName), category);
                // The repository removal by id runs inside its own unit-of-work scope, as in
                // InternalEdit.
                using (new UnitOfWorkScope<TEntity>())
                {
                    EntityDataRepository.Remove(id);
                }
                #region Cache

                //remove from cache
                if (CanCaching)
                {
                    // Same option rule as InternalEdit: anything except NoCache lets the removal
                    // reach the cache.
                    if (EntityDataRepository.CacheOptions != DataRepositoryCacheOptions.NoCache)
                    {
                        // The key is built from the id alone, and the dependency is cleared by id
                        // rather than by entity.
                        string itemKey = _cacheKeyService.GenerateCacheKey(id);
                        Trace(string.Format("Entity: Id_{0};Type_{1} is passed to cache with key {2}", id, _typeName, itemKey), category);
                        Trace(string.Format("Entity: Id_{0};Type_{1} raises clear cache dependency for type {1}", id, _typeName), category);
                        EntityCacheService.RemoveItemFromCache(itemKey);
                        EntityCacheService.ClearDependency(id);
                    }
                    else
                    {
                        Trace(string.Format("Entity: Id_{0};Type_{1} isn't passed to cache. Reason - cache option equals to NoCache", id, _typeName), category);
                    }
                }
                #endregion

                #region After event
                // Deleted is raised with the same args object used for Deleting, so Id is set and
                // any state a handler put there carries over.
                OnDeleted(eventArgs);
                #endregion
            }
            else
            {
                Trace(string.Format("Remove canceled by external event for entity: Id_{0};Type_{1}", id, _typeName), category);
            }

        }

        /// <summary>
        /// Finds entity by specified id.
        /// </summary>
        public virtual TEntity FindOne(TKey id)
        {
            const string traceMethod = "FindOne";
            string category = string.Format("{0}. BusinessService - {1}", _typeName, traceMethod);

            // The current slicer for TEntity is part of the key, so the same id read under
            // different slicers is cached under different keys.
            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity));
            // When CanCaching is false or CacheOptions is NoCache, GetOneFromCache performs no
            // lookup, and the empty Result sends the call to the repository.
            CacheResult<TEntity> cacheResult = GetOneFromCache(service => service.GenerateCacheKey(typeof(TEntity), id, slicer), "FindOne(TKey)");
            TEntity entityObject = cacheResult.Result;
            // A cached entity is returned as is; only a miss reaches the repository.
            if (entityObject == null)
            {
                Trace("FindOne(id) method looks up to db", category);
                using (new UnitOfWorkScope<TEntity>())
                {
                    entityObject = EntityDataRepository.FindOne(id);
                }
                #region Cache

                // Only entities with IsCreated are cached. A not-found or not-yet-created result
                // is read from the repository again on every call.
                if (entityObject != null && entityObject.IsCreated)
                {
                    if (CanCaching)
                    {
                        // By-id reads cache under any option except NoCache; the expression
                        // overloads below need FullCache.
                        if (EntityDataRepository.CacheOptions != DataRepositoryCacheOptions.NoCache)
                        {
                            Trace(string.Format("FindOne(id) method passes data with key:{0} to the cache", cacheResult.CacheKey), category);
                            // The entity is stored under the key computed before the lookup, so
                            // the next call with the same id and slicer hits it.
                            EntityCacheService.AddItemToCache(cacheResult.CacheKey, entityObject);
                            // The item and its dependency key are written together, in this order,
                            // on every read path that caches.
                            EntityCacheService.AddToDependency(cacheResult.CacheKey);
                        }
                        else
                        {
                            Trace("FindOne(id) method doesn't look up to cache. Reason - cache option equals to NoCache", category);
                        }
                    }
                }
                else
                {
                    Trace("FindOne(id) method finds nothing", category);
                }

                #endregion
            }
            return entityObject;
        }

        /// <summary>
        /// Finds entity corresponded to specified expression.
        /// </summary>
        public virtual TEntity FindOne(Expression<Func<TEntity, bool>> expression)
        {
            const string traceMethod = "FindOne";
            string category = string.Format("{0}. BusinessService - {1}", _typeName, traceMethod);

            Guard.ArgumentNotNull(expression, "expression");

            // The key combines the type, the predicate expression and the current slicer.
            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity));
            CacheResult<TEntity> cacheResult = GetOneFromCache(service => service.GenerateCacheKey(typeof(TEntity), expression, slicer), "FindOne(Expression)");
            TEntity entityObject = cacheResult.Result;
            if (entityObject == null)
            {
                Trace("FindOne(expression) method looks up to db", category);
                using (new UnitOfWorkScope<TEntity>())
                {
                    entityObject = EntityDataRepository.FindOne(expression);
                }
                #region Cache
                // Same rule as FindOne(id): a null or not-yet-created result is never cached.
                if (entityObject != null && entityObject.IsCreated)
                {
                    if (CanCaching)
                    {
                        // Expression results are stored only under FullCache, although
                        // GetOneFromCache looks them up under any option other than NoCache.
                        if (EntityDataRepository.CacheOptions == DataRepositoryCacheOptions.FullCache)
                        {
                            Trace(string.Format("FindOne(expression) method passes data with key:{0} to the cache", cacheResult.CacheKey), category);
                            Trace(string.Format("FindOne(expression) method raises add to cache dependency for type {0}", _typeName), category);
                            EntityCacheService.AddItemToCache(cacheResult.CacheKey, entityObject);
                            EntityCacheService.AddToDependency(cacheResult.CacheKey);
                        }
                        else
                        {
                            Trace("FindOne(expression) method doesn't look up to cache. Reason - cache option not equals to FullCache", category);
                        }
                    }
                }
                else
                {
                    Trace("FindOne(expression) method finds nothing", category);
                }
                #endregion

            }
            return entityObject;
        }

        /// <summary>
        /// Finds entity corresponded to specified expression.
        /// </summary>
        public virtual TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            const string traceMethod = "FindOne";
            string category = string.Format("{0}. BusinessService - {1}", _typeName, traceMethod);

            Guard.ArgumentNotNull(expression, "expression");

            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity));
            // The projection expression is part of the key, so the same predicate with different
            // selects is cached separately.
            CacheResult<TEntity> cacheResult = GetOneFromCache(service => service.GenerateCacheKey(typeof(TEntity), expression, selectExpression, slicer), "FindOne(Expression, SelectExpression)");
            TEntity entityObject = cacheResult.Result;
            if (entityObject == null)
            {
                Trace("FindOne(expression) method looks up to db", category);
                using (new UnitOfWorkScope<TEntity>())
                {
                    entityObject = EntityDataRepository.FindOne(expression, selectExpression);
                }

                #region Cache
                if (entityObject != null && entityObject.IsCreated)
                {
                    if (CanCaching)
                    {
                        // Projected results follow the same FullCache rule as the unprojected
                        // overload.
                        if (EntityDataRepository.CacheOptions == DataRepositoryCacheOptions.FullCache)
                        {
                            Trace(string.Format("FindOne(expression) method passes data with key:{0} to the cache", cacheResult.CacheKey), category);
                            Trace(string.Format("FindOne(expression) method raises add to cache dependency for type {0}", _typeName), category);
                            EntityCacheService.AddItemToCache(cacheResult.CacheKey, entityObject);
                            EntityCacheService.AddToDependency(cacheResult.CacheKey);
                        }
                        else
                        {
                            Trace("FindOne(expression) method doesn't look up to cache. Reason - cache option not equals to FullCache", category);
                        }
                    }
                }
                else
                {
                    Trace("FindOne(expression) method finds nothing", category);
                }
                #endregion
            }
            return entityObject;
        }

        /// <summary>
        /// Finds all entities corresponded to specified expression.
        /// </summary>
        public virtual IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression)
        {     
            Guard.ArgumentNotNull(expression, "expression");

            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity));
            // List queries share one shape: build a key, try the cache, and on a miss hand a
            // repository selector to RegisterResultCallback, which loads the list and decides
            // whether to cache it.
            CacheResult<IList<TEntity>> cacheResult = GetListFromCache(service => service.GenerateCacheKey(typeof(TEntity), expression, slicer), "Find(Expression)");
            IEnumerable<TEntity> result = cacheResult.Result;
            if (result == null)
            {
                // clearDependency is false here, so under FullCache the loaded list is stored
                // rather than the cache being cleared.
                result = RegisterResultCallback(() => EntityDataRepository.Find(expression), cacheResult.CacheKey, false);
            }
            return result;
        }

        /// <summary>
        /// Finds all entities corresponded to specified expression.
        /// </summary>
        public virtual IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            Guard.ArgumentNotNull(expression, "expression");
            Guard.ArgumentNotNull(expression, "selectExpression");

            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity));
            // The key uses both the predicate and the projection plus the slicer, matching the
            // FindOne overload with a select.
            CacheResult<IList<TEntity>> cacheResult = GetListFromCache(service => service.GenerateCacheKey(typeof(TEntity), expression, selectExpression, slicer), "Find(Expression, SelectExpression)");
            IEnumerable<TEntity> result = cacheResult.Result;
            if (result == null)
            {
                result = RegisterResultCallback(() => EntityDataRepository.Find(expression, selectExpression), cacheResult.CacheKey, false);
            }
            return result;
        }

        /// <summary>
        /// Finds all entities of specified type.
        /// </summary>
        public virtual IEnumerable<TEntity> FindAll()
        {
            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity));
            // FindAll's key has no predicate, only the type and the slicer.
            CacheResult<IList<TEntity>> cacheResult = GetListFromCache(service => service.GenerateCacheKey(typeof(TEntity), slicer), "FindAll()");
            IEnumerable<TEntity> result = cacheResult.Result;
            if (result == null)
            {
                result = RegisterResultCallback(() => EntityDataRepository.FindAll(), cacheResult.CacheKey, false);
            }
            return result;
        }

        /// <summary>
        /// Finds all entities of specified type.
        /// </summary>
        public virtual IEnumerable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression)
        {
            Guard.ArgumentNotNull(selectExpression, "selectExpression");

            var slicer = SlicerServiceFacade.Scope.GetCurrentSlicer(typeof(TEntity));
            CacheResult<IList<TEntity>> cacheResult = GetListFromCache(service => service.GenerateCacheKey(typeof(TEntity), selectExpression, slicer), "FindAll(SelectExpression)");
            IEnumerable<TEntity> result = cacheResult.Result;
            if (result == null)
            {
                // The repository query is wrapped in a lambda, so it runs inside the unit-of-work
                // scope set up by RegisterResultCallback.
                result = RegisterResultCallback(() => EntityDataRepository.FindAll(selectExpression), cacheResult.CacheKey, false);
            }
            return result;
        }

        public virtual TEntity FindOne(IEntityCommand<TEntity> command)
        {
            // Without an explicit flag, a command query stores its result instead of clearing the
            // cache.
            return FindOne(command, false);
        }

        public virtual TEntity FindOne(IEntityCommand<TEntity> command, bool clearDependency)
        {
            const string traceMethod = "FindOne";
            string category = string.Format("{0}. BusinessService - {1}", _typeName, traceMethod);

            Guard.ArgumentNotNull(command, "command");
            
            // Command keys take no slicer, unlike the other FindOne overloads.
            CacheResult<TEntity> cacheResult = GetOneFromCache(service => service.GenerateCacheKey(typeof(TEntity), command), "FindOne()");
            TEntity entityObject = cacheResult.Result;
            if (entityObject == null)
            {
                Trace("FindOne method looks up to db", category);
                using (new UnitOfWorkScope<TEntity>())
                {
                    entityObject = EntityDataRepository.FindOne(command);
                }
                #region Cache
                if (entityObject != null && entityObject.IsCreated)
                {
                    if (CanCaching)
                    {
                        // With clearDependency true, the whole cache for this entity is cleared
                        // instead of storing the result, whatever CacheOptions is.
                        if (clearDependency)
                        {
                            Trace(string.Format("FindOne method raises clear cache dependency for type {0}", _typeName), category);
                            EntityCacheService.ClearCache();
                        }
                        else
                            if (EntityDataRepository.CacheOptions == DataRepositoryCacheOptions.FullCache)
                            {
                                // A null or empty key skips storing, so the next call with the
                                // same command reads the repository again.
                                if (!string.IsNullOrEmpty(cacheResult.CacheKey))
                                {
                                    Trace(string.Format("FindOne method passes data with key:{0} to the cache", cacheResult.CacheKey), category);
                                    Trace(string.Format("FindOne method raises add to cache dependency for type {0}", _typeName), category);
                                    EntityCacheService.AddItemToCache(cacheResult.CacheKey, entityObject);
                                    EntityCacheService.AddToDependency(cacheResult.CacheKey);
                                }
                                else
                                {
                                    Trace("FindOne method doesn't add data to cache. Reason - cache key is empty", category);
                                }
                            }
                            else
                            {
                                Trace("FindOne method doesn't look up to cache. Reason - cache option not equals to FullCache", category);
                            }
                    }
                }
                else
                {
                    Trace("FindOne method finds nothing", category);
                }
                #endregion
            }
            return entityObject;
        }

        public virtual IEnumerable<TEntity> Find(IEntityCommand<TEntity> command)
        {
            // Same default as FindOne(command): store the list, don't clear.
            return Find(command, false);
        }

        public virtual IEnumerable<TEntity> Find(IEntityCommand<TEntity> command, bool clearDependency)
        {
            Guard.ArgumentNotNull(command, "command");
            
            // As with FindOne(command), the key is built from the command alone, with no slicer.
            CacheResult<IList<TEntity>> cacheResult = GetListFromCache(service => service.GenerateCacheKey(typeof(TEntity), command), "Find(Command)");
            IEnumerable<TEntity> result = cacheResult.Result;
            if (result == null)
            {
                // clearDependency is passed through, so true makes RegisterResultCallback clear
                // the entity cache after loading instead of storing the list.
                result = RegisterResultCallback(() => EntityDataRepository.Find(command), cacheResult.CacheKey, clearDependency);
            }
            return result;
        }

        /// <summary>
        /// Runs a command that returns nothing. Under FullCache it then clears the whole entity
        /// cache, since nothing here knows which entries the command affected; under other options
        /// the cache is left as it is.
        /// </summary>
        public virtual void Execute(IEntityCommand<TEntity> command)
        {
            Guard.ArgumentNotNull(command, "command");
            const string traceMethod = "Execute";
            string category = string.Format("{0}. BusinessService - {1}", _typeName, traceMethod);

            Trace("Execute method calls db methods", category);
            using (new UnitOfWorkScope<TEntity>())
            {
                // No events, validation or state checks run for commands; only the unit of work
                // wraps the call.
                EntityDataRepository.Execute(command);
            }

            #region Cache
            if (CanCaching)
            {
                if (EntityDataRepository.CacheOptions == DataRepositoryCacheOptions.FullCache)
                {
                    Trace(string.Format("Execute method raises clear cache dependency for type {0}", _typeName), category);
                    // The clear happens after the scope is disposed, so a failing command leaves
                    // the cache untouched.
                    EntityCacheService.ClearCache();
                }
                else
                {
                    Trace("Execute method doesn't look up to cache. Reason - cache option not equals to FullCache", category);
                }
            }
            #endregion
        }

        #region obsolete methods

        /// <summary>
        /// Finds entity by entity command.
        /// </summary>
        [Obsolete("Use FindOne method instead")]
        public TEntity FindOneByCommand(IEntityCommand<TEntity> command)
        {
            // The obsolete wrappers forward unchanged to FindOne and Find, including the default
            // false for clearDependency.
            return FindOne(command);
        }

        /// <summary>
        /// Finds entity by entity command.
        /// </summary>
        /// <param name="command">Entity command.</param>
        /// <param name="clearDependency">Clears cache dependency or not</param>
        [Obsolete("Use FindOne method instead")]
        public TEntity FindOneByCommand(IEntityCommand<TEntity> command, bool clearDependency)
        {
            return FindOne(command, clearDependency);
        }

        /// <summary>
        /// Finds entities by entity command.
        /// </summary>
        [Obsolete("Use Find method instead")]
        public IEnumerable<TEntity> FindByCommand(IEntityCommand<TEntity> command)
        {
            return Find(command);
        }

        /// <summary>
        /// Finds entities by entity command. 
        /// </summary>
        [Obsolete("Use Find method instead")]
        public IEnumerable<TEntity> FindByCommand(IEntityCommand<TEntity> command, bool clearDependency)
        {
            return Find(command, clearDependency);
        }

        #endregion

        #endregion

        /// <summary>
        /// Производит валидацию сущности.
        /// </summary>
        /// <param name="entityObject"></param>
        protected void Validate(TEntity entityObject, ValidationActionType actionType)
        {
            // Validating handlers run first and can set Cancel to skip the validation service
            // entirely. Otherwise an invalid result throws ValidationException with the service's
            // message, which aborts EditEntity before the state check and the write.
            Guard.ArgumentNotNull(entityObject, "entityObject");
            string category = string.Format("{0}. BusinessService - Validation", _typeName);
            Trace(string.Format("Validation of entity: Id_{0};Type_{1}", entityObject.Id, entityObject.TypeParameter), category);
            // The action type travels in the args, so a handler can react differently to Create,
            // Update and Delete.
            var eventArgs = new ValidationEntityPreEventArgs<TEntity, TKey>{ Entity = entityObject, ValidationAction = actionType };
            OnValidating(eventArgs);
            if (!eventArgs.Cancel)
            {
                // The validation service is asked only when no handler cancelled; a cancelled
                // validation counts as passed.
                var validationContext = EntityValidationService.Validate(entityObject, actionType);
                if (!validationContext.IsValid)
                {
                    Trace(string.Format("Not valid entity: Id_{0};Type_{1}. Message: {2}", entityObject.Id, entityObject.TypeParameter, validationContext.ValidationMessage), category);
                    throw new ValidationException(validationContext.ValidationMessage);
                }
            }
        }

        /// <summary>
        /// Builds a two-step pipeline. The first step loads the selector's query into a list inside
        /// a unit-of-work scope; the second receives p, then clears the cache, stores p under
        /// cacheKey, or does nothing, and returns p. ReturnChain supplies the sequence handed back
        /// to the caller.
        /// </summary>
        protected IEnumerable<TEntity> RegisterResultCallback(Func<IQueryable<TEntity>> selector, string cacheKey, bool clearDependency)
        {
            Guard.ArgumentNotNull(selector, "selector");
            // Used only to label the trace messages and their category.
            var methodName = selector.Method.Name;
            var categoryName = string.Format("{0}. BusinessService - {1}", _typeName, methodName);
            var simplePipeline = new SimplePipeline<TEntity>();
            return simplePipeline
                .Register(p =>
                              {
                                  Trace(string.Format("{0} method looks up to db", methodName), categoryName);
                                  // ToList runs inside the scope, so the query executes before the
                                  // unit of work is disposed rather than when the caller
                                  // enumerates the result.
                                  using (new UnitOfWorkScope<TEntity>())
                                  {
                                      return selector().ToList();
                                  }
                              })
                .Register(p =>
                              {
                                  // Same decision order as FindOne(command): clearDependency wins;
                                  // otherwise FullCache with a non-empty key stores the list; in
                                  // every other case nothing is cached.
                                  if (CanCaching)
                                  {
                                      if (clearDependency)
                                      {
                                          Trace(string.Format("{0} method raises clear cache dependency for type {1}", methodName, _typeName), categoryName);
                                          EntityCacheService.ClearCache();
                                      }
                                      else
                                          if (EntityDataRepository.CacheOptions == DataRepositoryCacheOptions.FullCache)
                                          {
                                              if (!string.IsNullOrEmpty(cacheKey))
                                              {
                                                  Trace(string.Format("{0} method passes data with key:{1} to the cache", methodName, cacheKey), categoryName);
                                                  Trace(string.Format("{0} method raises add to cache dependency for type {1}", methodName, _typeName), categoryName);

                                                  // The list and its dependency key are written
                                                  // together, matching the single-entity read paths.
                                                  EntityCacheService.AddListToCache(cacheKey, p);
                                                  EntityCacheService.AddToDependency(cacheKey);
                                              }
                                              else
                                              {
                                                  Trace(string.Format("{0} method doesn't add data to cache for type {1}. Reason - cache key is empty", methodName, _typeName), categoryName);
                                              }
                                          }
                                          else
                                          {
                                              Trace(string.Format("{0} method doesn't look up to cache. Reason - cache option not equals to FullCache", methodName), categoryName);
                                          }
                                  }
                                  // p is returned even when caching is skipped, so callers get the
                                  // loaded list either way.
                                  return p;
                              })
                .ReturnChain();
        }

        /// <summary>
        /// Writes only when the trace switch is at info level. Callers still build their format
        /// strings before this check.
        /// </summary>
        private static void Trace(string message, string category)
        {
            if (DebugConfiguration.DfTraceSwitch.TraceInfo)
            {
                TraceListenerEx.WriteLine(message, category);
            }
        }

        /// <summary>
        /// Reads are attempted under any option except NoCache; writing back is decided separately
        /// by each caller.
        /// </summary>
        protected CacheResult<TEntity> GetOneFromCache(Func<ICacheKeyService, string> cacheKeyBuilder, string method)
        {
            return GetFromCache(cacheKeyBuilder, method, EntityDataRepository.CacheOptions != DataRepositoryCacheOptions.NoCache, (service, x) => service.GetFromCache(x));
        }

        /// <summary>
        /// Same as GetOneFromCache, but asks the cache service for a stored list under the key.
        /// </summary>
        protected CacheResult<IList<TEntity>> GetListFromCache(Func<ICacheKeyService, string> cacheKeyBuilder, string method)
        {
            return GetFromCache(cacheKeyBuilder, method, EntityDataRepository.CacheOptions != DataRepositoryCacheOptions.NoCache, (service, x) => service.GetListFromCache(x));
        }

        /// <summary>
        /// Builds the key only when CanCaching is true and the options allow reads. For example,
        /// CanCaching true with FullCache gives a key and a lookup; CanCaching false leaves Result
        /// and CacheKey as constructed, with no key service call.
        /// </summary>
        private CacheResult<T> GetFromCache<T>(Func<ICacheKeyService, string> cacheKeyBuilder, string method, bool isEntityCacheEnabled, Func<IEntityCacheService<TEntity, TKey>, String, T> cacheAccessor)
        {
            string category = string.Format("{0}. BusinessService - {1}", _typeName, method);
            var result = new CacheResult<T>();
            // This is the first read of CanCaching on most paths, so it also triggers the one-time
            // cache service and attribute check.
            if (CanCaching)
            {
                if (isEntityCacheEnabled)
                {
                    var cacheKey = cacheKeyBuilder(_cacheKeyService);
                    Trace(string.Format("Looks up to cache by key:{0}", cacheKey), category);
                    // CacheKey is recorded even on a miss, so the caller can store the repository
                    // result under the same key without building it again.
                    result.Result = cacheAccessor(EntityCacheService, cacheKey);
                    result.CacheKey = cacheKey;
                }
                else
                {
                    Trace(string.Format("Doesn't look up to cache. Reason - cache is disabled for this entity"), category);
                }
            }
            // Returned in every case; callers tell a hit from a miss only by whether Result is
            // null.
            return result;
        }
    }
}
