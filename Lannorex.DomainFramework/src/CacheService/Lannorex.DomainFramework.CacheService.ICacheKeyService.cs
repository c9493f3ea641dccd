using System.Collections.Generic;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Интерфейс, описывающий сервис, генерирующий ключи сущностей
    /// </summary>
    public interface ICacheKeyService
    {
        /// <summary>
        /// Возвращает ключ кэшированной сущности
        /// </summary>
        /// <param name="parameters">параметры запроса</param>
        /// <returns>сгенерированный в результате обработки параметров запроса ключ</returns>
        string GenerateCacheKey(params object[] parameters);

        /// <summary>
        /// Возвращает ключ кэшированной сущности по переданной сущности
        /// </summary>
        /// <param name="entity">сущность, ключ кэша которой нужно сгенерировать</param>
        string GenerateDependencyCacheKey(IEntityObject entity);

        /// <summary>
        /// Возвращает новый сгенерированный ключ для директив кэширования
        /// данных по тэгу
        /// </summary>
        string GenerateDependencyCacheKeyTag(string tag);

        /// <summary>
        /// Возвращает любой объект ключа кэширования, 
        /// независимо от того, существует он или нет
        /// </summary>
        string GenerateAddCacheKyeTag(string cacheKey);

        /// <summary>
        /// Возвращает набор ключей, при изменения которых
        /// должен обновляться кэш сущности типа TEntity
        /// </summary>
        /// <typeparam name="TEntity">тип сущности</typeparam>
        /// <param name="entity">Созданная/изменяемая/удаляемая сущность</param>
        /// <returns>набор ключей кэширования</returns>
        IList<string> GenerateCacheKeysForLinkedDependency<TEntity>(TEntity entity) where TEntity : class, IEntityObject;
    }
}
