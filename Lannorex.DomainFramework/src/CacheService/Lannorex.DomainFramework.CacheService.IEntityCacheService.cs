using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Сервис кэширования сущностей типа <typeparamref name="TEntity"/>.
    /// </summary>
    public interface IEntityCacheService<TEntity, TKey> : IEntityCacheServiceElement
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        void AddItemToCache(string cacheKey, TEntity entityObject);

        void AddListToCache(string cacheKey, IList<TEntity> entityObjects);

        TEntity GetFromCache(string cacheKey);

        IList<TEntity> GetListFromCache(string cacheKey);

        void RemoveItemFromCache(string cacheKey);

        void ClearCache();

        /// <summary>
        /// Сбрасывает записи, зависящие от сущности.
        /// </summary>
        void ClearDependency(TEntity entityObject);

        /// <summary>
        /// Сбрасывает записи, зависящие от сущности с ключом.
        /// </summary>
        void ClearDependency(TKey id);
    }
}
