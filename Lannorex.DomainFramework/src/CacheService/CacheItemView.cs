namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Запись кэша для просмотра.
    /// </summary>
    public class CacheItemView
    {
        public string Key { get; set; }

        public object Value { get; set; }
    }
}
