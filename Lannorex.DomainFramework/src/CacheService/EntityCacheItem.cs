using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Запись кэша: сущности под ключом и их зависимости.
    /// </summary>
    [Serializable]
    public class EntityCacheItem<TEntity>
    {
        public string Key { get; set; }

        public IList<TEntity> Entity { get; set; }

        public IList<EntityCacheItemDependency> Dependency { get; set; }
    }
}
