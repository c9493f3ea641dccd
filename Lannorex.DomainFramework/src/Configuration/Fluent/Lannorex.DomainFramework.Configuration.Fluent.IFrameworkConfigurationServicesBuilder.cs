namespace Lannorex.DomainFramework.Configuration.Fluent
{
    /// <summary>
    /// Интерфейс билдера для подключения сервисов 
    /// </summary>
    public interface IFrameworkConfigurationServicesBuilder
    {
        /// <summary>
        /// Конфигурация бизнес-слоя
        /// </summary>
        IFrameworkConfigurationBusinessServicesBuilder BusinessServicesConfiguration();

        /// <summary>
        /// Конфигурация слоя доступа к данным
        /// </summary>
        IFrameworkConfigurationDataAccessBuilder DataAccessConfiguration();

        /// <summary>
        /// Построить и применить конфигурацию 
        /// </summary>
        void Build();
    }
}
