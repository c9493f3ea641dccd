namespace Lannorex.DomainFramework.Common.Locator
{
    /// <summary>
    /// Делегат метода получения инициализированного сервиса локатора
    /// </summary>
    public delegate IServiceLocatorWithLazy ServiceLocatorProviderWithLazy();
}
