using System;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.Configuration.Fluent
{
    /// <summary>
    /// Типы доступа к источнику данных
    /// </summary>
    public interface IFrameworkDataRepositoryType
    {
        /// <summary>
        /// Создает фабрику доступа к базе данных.
        /// </summary>
        IUnitOfWorkFactory<TEntity> CreateUnitOfWorkFactory<TEntity>() where TEntity : class, IEntityObject, new();
        
        /// <summary>
        /// Создает перобразователь данных для доступа к базе данных.
        /// </summary>
        IEntityDataRepositoryMapper<TEntity, TRepository> CreateDataMapper<TEntity, TRepository>() where TEntity : class, IEntityObject where TRepository : class;

        /// <summary>
        /// Создает репозиторий для доступа к данным
        /// </summary>
        IEntityDataRepository<TEntity, TKey> CreateDataRepository<TEntity, TKey>()
            where TEntity : class, IEntityObject<TKey>, new()
            where TKey : IComparable<TKey>, IEquatable<TKey>;
    }
}
