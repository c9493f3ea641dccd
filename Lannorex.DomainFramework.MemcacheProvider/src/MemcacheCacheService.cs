using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.Exceptions;


namespace Lannorex.DomainFramework.MemcacheProvider
{
    /// <summary>
    /// Cache Service кэширующий объекты в Memcached.
    /// </summary>
	public class MemcacheCacheService<TEntity, TKey> : BaseDependencyCacheService<TEntity, TKey>
       where TEntity : class, IEntityObject<TKey>, new()
       where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        private Enyim.Caching.MemcachedClient _client;
        private bool _isDisposed;

        /// <summary>
        /// Конструктор
        /// </summary>
        public MemcacheCacheService()
        {
            _isDisposed = false;
            CacheOptions = new CacheServiceOptions();
            _client = new Enyim.Caching.MemcachedClient();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public MemcacheCacheService(CacheServiceOptions options)
            : this()
        {
            Guard.ArgumentNotNull(options, "options");

            // A zero span leaves the default absolute expiry that CacheServiceOptions sets.
            if (options.AbsoluteTimeSpanExpiration != TimeSpan.Zero)
            {
                CacheOptions.AbsoluteTimeSpanExpiration = options.AbsoluteTimeSpanExpiration;
            }

            // Unlike the expiry, this flag is always copied, including when it is false.
            CacheOptions.UseAsyncMethods = options.UseAsyncMethods;
        }

        /// <summary>
        /// Деструктор
        /// </summary>
        ~MemcacheCacheService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Обеспечивает заранее определённый способ освобождения ресурсов, реализованных в классе
        /// </summary>
	    protected virtual void Dispose(bool disposing)
        {
	        if (!_isDisposed)
	        {
	            // The client is released only on an explicit Dispose. On the finalizer path it may
	            // already have been finalized.
	            if (disposing)
	            {
	                if (_client != null)
	                {
                        _client.Dispose();
	                }
	            }
	        }
            // Set on both paths, so a later Dispose call does nothing.
            _isDisposed = true;
        }

        /// <summary>
        /// Освобождает все ресурсы занятые объектом
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // The client is already released, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Возвращает данные по ключу
        /// </summary>
        protected override TStored ClientGet<TStored>(string cacheKey)
        {
            return _client.Get<TStored>(cacheKey);
        }

        /// <summary>
        /// Выбирает данные с заданными ключами
        /// </summary>
        protected override IDictionary<string, TStored> ClientGet<TStored>(IEnumerable<string> cacheKey)
        {
            // The cast throws InvalidCastException if any found value is not a TStored.
            return _client.Get(cacheKey).ToDictionary(p => p.Key, p => (TStored)p.Value);
        }

        /// <summary>
        /// Записывает объект с заданным ключом в кэш
        /// </summary>
        /// <returns>true в случае успеха, false иначе</returns>
        protected override bool ClientStore<TStored>(
            CacheStoreMode mode,
            string cacheKey,
            TStored cachedObject,
            DateTime absoluteExpiration,
            TimeSpan slidingExpiration)
        {
            bool result = false;

            // Add is the default, so any mode other than Add or Set is stored with Add.
            Enyim.Caching.Memcached.StoreMode enyimStoreMode = Enyim.Caching.Memcached.StoreMode.Add;

            switch (mode)
            {
                case CacheStoreMode.Add :
                    enyimStoreMode = Enyim.Caching.Memcached.StoreMode.Add;
                    break;

                case CacheStoreMode.Set :
                    enyimStoreMode = Enyim.Caching.Memcached.StoreMode.Set;
                    break;
            }

            // With neither expiry the item is stored without any expiry. A sliding span, when given,
            // takes precedence over the absolute expiry.
            if (absoluteExpiration == System.Web.Caching.Cache.NoAbsoluteExpiration
                && slidingExpiration == System.Web.Caching.Cache.NoSlidingExpiration)
            {
                result = _client.Store(enyimStoreMode, cacheKey, cachedObject);
            }
            else if (slidingExpiration == System.Web.Caching.Cache.NoSlidingExpiration)
            {
                result = _client.Store(enyimStoreMode, cacheKey, cachedObject, absoluteExpiration);
            }
            else
            {
                result = _client.Store(enyimStoreMode, cacheKey, cachedObject, slidingExpiration);
            }

            return result;
        }

        /// <summary>
        /// Удаляет объект с заданным ключом из кэша
        /// </summary>
        /// <returns>true в случае успеха, false иначе</returns>
        protected override bool ClientRemove<TStored>(string cacheKey)
        {
            return _client.Remove(cacheKey);
        }

        /// <summary>
        /// Удаляет из кэша все записи
        /// </summary>
        protected override void ClientFlushAll()
        {
            _client.FlushAll();
        }

        /// <summary>
        /// Коллекция всех записей кэша
        /// </summary>
        public override IEnumerable<CacheItemView> CacheItems
        {
            // Memcached items cannot be listed here, so any read of this property throws.
            get { throw new NotSupportedException(); }
        }
    }
}
