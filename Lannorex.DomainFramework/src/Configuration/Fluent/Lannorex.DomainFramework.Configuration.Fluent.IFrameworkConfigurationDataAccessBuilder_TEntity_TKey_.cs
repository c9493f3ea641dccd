using System;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.Configuration.Fluent
{
    /// <summary>
    /// Конфигурация assembly данных для DDD 4.0
    /// </summary>
    public interface IFrameworkConfigurationDataAccessBuilder<TEntity, TKey> : IFrameworkConfigurationDataAccessBuilder
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey: IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Регистрация доступа к источнику данных (персональная)
        /// </summary>
        IFrameworkConfigurationDataAccessBuilder<TEntity, TKey> RegisterUnitOfWorkFactory(IUnitOfWorkFactory<TEntity> factory);

        /// <summary>
        /// Регистрация репозитория для доступа к данным источника
        /// </summary>
        /// <param name="dataRepository">репозиторий</param>
        IFrameworkConfigurationDataAccessBuilder<TEntity, TKey> RegisterDataRepository(IEntityDataRepository<TEntity, TKey> dataRepository);

        /// <summary>
        /// Регистрация преобразователя данных при сохранении объекта в источнике
        /// </summary>
        /// <param name="dataMapper">Преобразователь данных</param>
        IFrameworkConfigurationDataAccessBuilder<TEntity, TKey> RegisterDataMapper<TRepository>(IEntityDataRepositoryMapper<TEntity, TRepository> dataMapper) where TRepository : class;
    }
}
