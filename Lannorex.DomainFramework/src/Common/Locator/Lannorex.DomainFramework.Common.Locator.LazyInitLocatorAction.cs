namespace Lannorex.DomainFramework.Common.Locator
{
    /// <summary>
    /// Делегат метода инициализации локатора сервисов
    /// </summary>
    public delegate void LazyInitLocatorAction();
}
