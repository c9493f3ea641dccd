namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Результат чтения из кэша и ключ, под которым читали.
    /// </summary>
    public class CacheResult<T>
    {
        public string CacheKey { get; set; }

        public T Result { get; set; }
    }
}
