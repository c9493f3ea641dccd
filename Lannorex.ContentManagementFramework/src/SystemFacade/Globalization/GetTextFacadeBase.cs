/*
 * Caches one gettext provider for each pair of domain name and culture. WithDomain looks the pair
 * up in a named memory cache. On a miss it asks the subclass's GetForDomain to build a provider,
 * stores it and returns it.
 */
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.SystemFacade.Common;

namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization
{
    [ComVisible(false)]
    public abstract class GetTextFacadeBase : IGetTextFacade
    {
        private const string CacheName = "gettext_res";

        /// <summary>
        /// Хранилище для закэшированных экземпляров IGetTextProvider.
        /// </summary>
        private readonly ObjectCache _cache = new MemoryCache(CacheName);

        [ComVisible(false)]
        public IGetTextProvider WithDomain(string name, System.Globalization.CultureInfo locale)
        {
            // For example, name "cms_admin" with culture ru-RU gives the key "cms_admin_ru-RU".
            var cacheKey = string.Format("{0}_{1}", name, locale.Name);

            // если в кэше есть нужный экземпляр - отдаем его
            if (_cache.Contains(cacheKey))
            {
                return _cache[cacheKey] as IGetTextProvider;
            }

            // иначе закэшируем и отдадим новый
            var provider = GetForDomain(name, locale);
            // The expiration is absolute, so the provider is rebuilt an hour after it was added,
            // however often it is read in between.
            _cache.Add(cacheKey, provider, new CacheItemPolicy { AbsoluteExpiration = System.DateTimeOffset.Now.AddHours(1) });
            return provider;
        }

        protected abstract IGetTextProvider GetForDomain(string name, System.Globalization.CultureInfo locale);
    }
}
