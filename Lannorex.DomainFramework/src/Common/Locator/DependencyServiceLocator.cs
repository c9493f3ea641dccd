namespace Lannorex.DomainFramework.Common.Locator
{
    /// <summary>
    /// Точка доступа к локатору сервисов приложения; задается при старте приложения.
    /// </summary>
    public static class DependencyServiceLocator
    {
        /// <summary>
        /// Текущий локатор сервисов.
        /// </summary>
        public static IServiceLocatorEx Current { get; set; }
    }
}
