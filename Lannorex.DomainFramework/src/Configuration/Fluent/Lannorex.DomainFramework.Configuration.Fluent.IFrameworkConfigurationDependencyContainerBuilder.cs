using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.DomainFramework.Configuration.Fluent
{
    /// <summary>
    /// Билдер для указания типа контейнера
    /// </summary>
    public interface IFrameworkConfigurationDependencyContainerBuilder : IFrameworkConfigurationBuilder
    {
        /// <summary>
        /// Задает тип контейнера зависимостей
        /// </summary>
        /// <param name="newProvider">провайдер сервиса локации</param>
        IFrameworkConfigurationServicesBuilder SetLocatorProvider(ServiceLocatorProviderEx newProvider);
        
        /// <summary>
        /// Задает тип контейнера зависимостей
        /// </summary>
        /// <param name="newProvider">провайдер сервиса локации</param>
        IFrameworkConfigurationServicesBuilder SetLocatorProvider(ServiceLocatorProviderWithLazy newProvider);
    
    }
}
