using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.Configuration.Fluent
{
    /// <summary>
    /// Регистрация общих сервисов слоя доступа к данным   
    /// </summary>
    public interface IFrameworkConfigurationDataAccessBuilder : IFrameworkConfigurationServicesBuilder
    {
        /// <summary>
        /// Настройка доступа к источнику данных. Общие настройки.
        /// </summary>
        /// <param name="repositoryType">Источник данных</param>
        IFrameworkConfigurationDataAccessBuilder SetDefaultUnitOfWorkFactory(IFrameworkDataRepositoryType repositoryType);

        /// <summary>
        /// Настройка доступа к источнику данных. Общие настройки.
        /// </summary>
        IFrameworkConfigurationDataAccessBuilder SetDefaultDataRepository();
    }
}
