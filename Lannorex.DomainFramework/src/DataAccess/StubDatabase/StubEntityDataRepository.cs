/*
 * A repository stub that reports full caching and stores nothing: the add, save and both delete
 * overrides are empty, and no queryable source is supplied.
 */
using System.Linq;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.StubDatabase
{
    public class StubEntityDataRepository<TEntity, TKey> : BaseEntityDataRepository<TEntity, TKey, TEntity>,
                                                                IEntityDataRepository<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>
        where TKey : System.IComparable<TKey>, System.IEquatable<TKey>
    {
        public override DataRepositoryCacheOptions CacheOptions
        {
            get
            {
                return DataRepositoryCacheOptions.FullCache;
            }
        }

        #region Overrides of BaseEntityDataRepository<TEntity, TKey, TEntity>

        /// <summary>
        /// Each write override does nothing, so entities passed here are not persisted by this
        /// class.
        /// </summary>
        protected override void AddToRepository(TEntity repositoryEntity)
        {
        }

        protected override void SaveToRepository(TEntity repositoryEntity)
        {
        }

        protected override void DeleteFromRepository(TEntity repositoryEntity)
        {
        }

        protected override void DeleteFromRepository(TKey id)
        {
        }

        protected override IQueryable<TEntity> AsQueryable()
        {
            // Null is returned instead of a query, so callers of this method get no sequence to
            // enumerate.
            return null;
        }

        #endregion
    }
}
