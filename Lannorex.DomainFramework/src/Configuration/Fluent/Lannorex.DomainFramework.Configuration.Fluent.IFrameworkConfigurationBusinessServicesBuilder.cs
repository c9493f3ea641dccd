using System;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.Configuration.Fluent
{
    /// <summary>
    /// Интерфейс настройки конфигурации бизнес-слоя
    /// </summary>
    public interface IFrameworkConfigurationBusinessServicesBuilder : IFrameworkConfigurationServicesBuilder
    {
        /// <summary>
        /// Регистрирует в конфигурации бизнес-сервис для заданного типа сущности и ключа
        /// </summary>
        IFrameworkConfigurationBusinessServicesBuilder RegisterBusinessService<TEntity, TKey>(IEntityBusinessService<TEntity, TKey> service)
            where TEntity : class, IEntityObject<TKey>
            where TKey : IComparable<TKey>, IEquatable<TKey>;
    }
}
