namespace Lannorex.DomainFramework.CacheService.EntityCacheKeyServices
{
    /// <summary>
    /// Интерфейса сервиса, генерирующего ключ кэширования для сущностей определенного типа
    /// </summary>
    public interface IEntityCacheKeyService
    {
        /// <summary>
        /// Возвращает ключ кэширования заданной сущности.
        /// </summary>
        /// <param name="obj">Сущность</param>
        /// <returns>Строка - ключ кэширования.</returns>
        string GenerateCacheKey(object obj);
    }
}
