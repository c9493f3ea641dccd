/*
 * Wrapper over the cache service for one entity type, looked up once in the constructor. If the
 * locator has neither a registration nor a default, _service stays null and CacheIsDefined is
 * false. Reads and writes pass straight through. Each clear also calls
 * CacheFacade.ClearDependentCaches with TEntity, so caches registered as depending on this type
 * are cleared after this one.
 */
using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Кэш сущностей типа <typeparamref name="TEntity"/>: передает вызовы сервису кэширования,
    /// зарегистрированному в локаторе; сброс кэша сбрасывает и кэши зависимых типов
    /// (см. <see cref="CacheFacade.RegisterTypeDependency{TEntity,TKey,TDependentEntity,TDependentKey}"/>).
    /// </summary>
    public class CacheFacade<TEntity, TKey> : IEntityCacheService<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Null when no service was resolved. Every member except CacheIsDefined dereferences it,
        /// so check CacheIsDefined first, as CacheFacade's dependency actions do.
        /// </summary>
        private readonly IEntityCacheService<TEntity, TKey> _service;

        public CacheFacade()
        {
            var locator = DependencyServiceLocator.Current;
            if (locator.IsRegistered<IEntityCacheService<TEntity, TKey>>() || locator.IsDefaultServiceRegistered<IEntityCacheService<TEntity, TKey>>())
            {
                _service = locator.GetInstance<IEntityCacheService<TEntity, TKey>>();
            }
        }

        /// <summary>
        /// Для типа задан сервис кэширования.
        /// </summary>
        public bool CacheIsDefined
        {
            get { return _service != null; }
        }

        public void AddItemToCache(string cacheKey, TEntity entityObject)
        {
            _service.AddItemToCache(cacheKey, entityObject);
        }

        public void AddListToCache(string cacheKey, IList<TEntity> entityObjects)
        {
            _service.AddListToCache(cacheKey, entityObjects);
        }

        public TEntity GetFromCache(string cacheKey)
        {
            return _service.GetFromCache(cacheKey);
        }

        public IList<TEntity> GetListFromCache(string cacheKey)
        {
            return _service.GetListFromCache(cacheKey);
        }

        public void RemoveItemFromCache(string cacheKey)
        {
            _service.RemoveItemFromCache(cacheKey);
        }

        public void AddToDependency(string cacheKey)
        {
            _service.AddToDependency(cacheKey);
        }

        public void ClearCache()
        {
            _service.ClearCache();
            // Own cache first, dependents second; if the service throws, dependent caches are not
            // cleared.
            CacheFacade.ClearDependentCaches(typeof(TEntity));
        }

        public void ClearDependency(TEntity entityObject)
        {
            _service.ClearDependency(entityObject);
            // Even a single entity's change clears whole dependent-type caches, since the registry
            // tracks types, not keys.
            CacheFacade.ClearDependentCaches(typeof(TEntity));
        }

        public void ClearDependency(TKey id)
        {
            _service.ClearDependency(id);
            CacheFacade.ClearDependentCaches(typeof(TEntity));
        }
    }
}
