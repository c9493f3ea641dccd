using System;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Зависимость записи кэша: ключ зависимой записи и версия метки.
    /// </summary>
    [Serializable]
    public class EntityCacheItemDependency
    {
        public string Tag { get; set; }

        public long TagVersion { get; set; }
    }
}
