namespace Lannorex.DomainFramework.Common.Locator
{
    /// <summary>
    /// Действие отложенной инициализации и признак того, что оно уже выполнено.
    /// </summary>
    public class LazyInitLocatorActionInvoker
    {
        public LazyInitLocatorAction Action { get; set; }

        public bool YetRun { get; set; }
    }
}
