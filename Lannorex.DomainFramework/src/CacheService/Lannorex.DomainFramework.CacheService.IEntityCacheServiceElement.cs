namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Интерфейс элемента сервиса кэширования
    /// </summary>
    public interface IEntityCacheServiceElement
    {
        /// <summary>
        /// Добавляет ключ кэширования заданной кэшированной сущности для осуществленния динамического сброса.
        /// </summary>
        /// <param name="cacheKey">Ключ кэширования.</param>
        void AddToDependency(string cacheKey);
    }
}
