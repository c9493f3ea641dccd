namespace Lannorex.DomainFramework.Configuration.Fluent
{
    /// <summary>
    /// Главный интерфейс в цепочке построителей конфигурации
    /// </summary>
    public interface IFrameworkConfigurationBuilder
    {
        /// <summary>
        /// Задает контейнер зависимостей
        /// </summary>
        IFrameworkConfigurationDependencyContainerBuilder UseDependencyContainer();
    }
}
