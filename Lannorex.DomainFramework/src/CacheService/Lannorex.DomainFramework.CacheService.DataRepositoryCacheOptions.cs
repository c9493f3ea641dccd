using System;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Режим кэширования данных репозитория.
    /// </summary>
    [Serializable]
    public enum DataRepositoryCacheOptions
    {
        /// <summary>
        /// Без кэширования.
        /// </summary>
        NoCache,

        /// <summary>
        /// Частичное кэширование.
        /// </summary>
        PartialCache,

        /// <summary>
        /// Полное кэширование.
        /// </summary>
        FullCache
    }
}
