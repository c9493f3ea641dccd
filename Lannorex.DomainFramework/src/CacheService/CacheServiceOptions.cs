using System;
using System.Web.Caching;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Настройки сервиса кэширования.
    /// </summary>
    [Serializable]
    public class CacheServiceOptions
    {
        public CacheServiceOptions()
        {
            AbsoluteTimeSpanExpiration = TimeSpan.FromMinutes(20);
            SlidingExpiration = Cache.NoSlidingExpiration;
            TagAddExpiration = TimeSpan.FromSeconds(5);
            TagSlidingExpiration = Cache.NoSlidingExpiration;
        }

        /// <summary>
        /// Время жизни записи от момента записи; нулевое - без абсолютного срока.
        /// </summary>
        public TimeSpan AbsoluteTimeSpanExpiration { get; set; }

        /// <summary>
        /// Абсолютный срок записи, сделанной сейчас.
        /// </summary>
        public DateTime AbsoluteExpiration
        {
            get
            {
                return AbsoluteTimeSpanExpiration == TimeSpan.Zero
                    ? Cache.NoAbsoluteExpiration
                    : DateTime.Now.Add(AbsoluteTimeSpanExpiration);
            }
        }

        public TimeSpan SlidingExpiration { get; set; }

        /// <summary>
        /// Время блокировки записи на время добавления.
        /// </summary>
        public TimeSpan TagAddExpiration { get; set; }

        public TimeSpan TagSlidingExpiration { get; set; }

        /// <summary>
        /// Писать в кэш асинхронно.
        /// </summary>
        public bool UseAsyncMethods { get; set; }
    }
}
