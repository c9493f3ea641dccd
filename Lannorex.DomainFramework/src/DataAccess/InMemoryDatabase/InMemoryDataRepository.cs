using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.DataAccess.ExpressionSlicers;
using System.Linq.Expressions;
using Lannorex.DomainFramework.CacheService;

namespace Lannorex.DomainFramework.DataAccess.InMemoryDatabase
{
    /// <summary>
    /// Non-persisted data repository for unit tests.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    partial class InMemoryDataRepository<TEntity, TKey> : BaseEntityDataRepository<TEntity, TKey, TEntity>, IEntityDataRepository<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Non-persistend cache.
        /// </summary>
        private IList<TEntity> _database = new List<TEntity>();

        /// <summary>
        /// Caching is disabled so tests always read the list contents directly.
        /// </summary>
        public override DataRepositoryCacheOptions CacheOptions
        {
            get { return DataRepositoryCacheOptions.NoCache; }
        }

        #region overriden protected members

        /// <summary>
        /// Gets the or creates the specified entity mapper.
        /// </summary>
        /// <value>The entity mapper.</value>
        protected override IEntityDataRepositoryMapper<TEntity, TEntity> Mapper
        {
            get
            {
                // Registers the in-memory mapper as the default before the base getter resolves
                // it, so the base lookup finds a mapper without any other setup.
                if (!Common.Locator.DependencyServiceLocator.Current.IsDefaultServiceRegistered<IEntityDataRepositoryMapper<TEntity, TEntity>>())
                {
                    Common.Locator.DependencyServiceLocator.Current.SetDefaultService(InMemoryDataRepositoryConfiguration<TEntity, TKey>.CreateMapper());
                }
                return base.Mapper;
            }
            set
            {
                base.Mapper = value;
            }
        }

        /// <summary>
        /// Saves the specified entity.
        /// </summary>
        /// <param name="repositoryEntity">The entityy.</param>
        protected override void SaveToRepository(TEntity repositoryEntity)
        {
            Guard.ArgumentNotNull(repositoryEntity, "repositoryEntity");

            // Entities that are not created, or that are not found in the list, are ignored, so
            // Save never inserts.
            if (repositoryEntity.IsCreated)
            {
                // IndexOf uses the entity's equality, which must match by key because the mapper
                // passes a new instance rather than the stored one.
                var index = _database.IndexOf(repositoryEntity);
                if (index >= 0)
                {
                    _database[index] = repositoryEntity;
                }
            }
        }

        /// <summary>
        /// Deletes the specified entity.
        /// </summary>
        /// <param name="repositoryEntity">The entity.</param>
        protected override void DeleteFromRepository(TEntity repositoryEntity)
        {
            Guard.ArgumentNotNull(repositoryEntity, "repositoryEntity");

            // Remove also relies on entity equality; when no item is equal nothing happens.
            _database.Remove(repositoryEntity);
        }

        /// <summary>
        /// Deletes the entity with specified key.
        /// </summary>
        /// <param name="id">The entityy key.</param>
        protected override void DeleteFromRepository(TKey id)
        {
            // Deleting by an unknown key does nothing.
            var foundEntity = FindOne(id);
            if (foundEntity != null)
            {
                DeleteFromRepository(foundEntity);
            }
        }

        /// <summary>
        /// Gets the entities as queriable.
        /// </summary>
        /// <returns></returns>
        protected override IQueryable<TEntity> AsQueryable()
        {
            // A slicer may be returned with a null input; when present it filters every query on
            // this store.
            var slicer = SlicerHelper.AdaptEpression<TEntity>(null);
            // The slicer is compiled inside the predicate, so it is compiled once per element on
            // every enumeration.
            return slicer == null ? _database.AsQueryable() : _database.Where(p => slicer.Compile()(p)).AsQueryable();
        }
        #endregion overriden protected members

        /// <summary>
        /// Finds the entity objects based on a specified expression and a current projection.
        /// </summary>
        /// <param name="selectExpression">The select expression.</param>
        /// <returns></returns>
        public override IQueryable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression)
        {
            // The projection is ignored and full entities are returned, here and in the Find and
            // FindOne overloads below.
            return base.FindAll();
        }

        /// <summary>
        /// Finds the entity objects based on a specified expression and a current projection.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="selectExpression">The select expression.</param>
        /// <returns></returns>
        public override IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            return base.Find(expression);
        }

        /// <summary>
        /// Finds the entity based on a specified expression and a current projection.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="selectExpression">The select expression.</param>
        /// <returns></returns>
        public override TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
        {
            return base.FindOne(expression);
        }
    }
}
