using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Фасад сервиса кеширования.
    /// </summary>
    public class CacheKeyFacade : ICacheKeyService
    {
        /// <summary>
        /// Сервис кеширования.
        /// </summary>
        private static ICacheKeyService _current;

        /// <summary>
        /// Сервис кеширования.
        /// </summary>
        private static ICacheKeyService Current
        {
            // Resolution is deferred to first use, so the locator must be configured before any
            // key is generated.
            get
            {
                // The instance is resolved once and cached in a static field for the whole
                // process: a registration made after the first call is never picked up. The null
                // check and assignment are not locked, so two threads starting together may each
                // build an instance, and the last write wins.
                return _current ?? (_current = DependencyServiceLocator.Current.IsRegistered<ICacheKeyService>()
                        ? DependencyServiceLocator.Current.GetInstance<ICacheKeyService>()
                        : new DefaultCacheKeyService());
            }
        }

        /// <summary>
        /// Сгенерировать ключ для кеширования.
        /// </summary>
        /// <param name="parameters">Список параметров.</param>
        /// <returns>Ключ для кеширования.</returns>
        public string GenerateCacheKey(params object[] parameters)
        {
            // Every call forwards unchanged to the resolved service, so two CacheKeyFacade
            // instances always produce identical keys; the facade holds no state of its own.
            return Current.GenerateCacheKey(parameters);
        }

        /// <summary>
        /// Сгенерировать ключ для кеширования для объекта.
        /// </summary>
        /// <param name="entity">Сущность.</param>
        /// <returns>Ключ для кеширования.</returns>
        public string GenerateDependencyCacheKey(IEntityObject entity)
        {
            return Current.GenerateDependencyCacheKey(entity);
        }

        /// <summary>
        /// Сгенерировать ключ для тэга зависимостей.
        /// </summary>
        /// <param name="tag">Тэг.</param>
        /// <returns>Ключ тэга зависимостей.</returns>
        public string GenerateDependencyCacheKeyTag(string tag)
        {
            return Current.GenerateDependencyCacheKeyTag(tag);
        }

        /// <summary>
        /// Генерация тэга для ключа кешированя.
        /// </summary>
        /// <param name="cacheKey">Ключ кеширования.</param>
        /// <returns>Тэг ключа кеширования.</returns>
        public string GenerateAddCacheKyeTag(string cacheKey)
        {
            return Current.GenerateAddCacheKyeTag(cacheKey);
        }

        /// <summary>
        /// Генерация списка ключей кеширования для связанной сущности тэгов кеширования.
        /// </summary>
        /// <typeparam name="TEntity">Тип сущности.</typeparam>
        /// <param name="entity">Сущность.</param>
        /// <returns>Список ключей кеширования.</returns>
        public IList<string> GenerateCacheKeysForLinkedDependency<TEntity>(TEntity entity)
            where TEntity : class, IEntityObject
        {
            return Current.GenerateCacheKeysForLinkedDependency(entity);
        }
    }
}
