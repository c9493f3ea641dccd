using System;
using System.Diagnostics.CodeAnalysis;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Создание фабрики единиц работы, репозиториев и преобразователя для SQL Server.
    /// </summary>
    public static class SqlEntityDataRepositoryConfiguration<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Фабрика единиц работы на строке подключения (одна единица работы на запрос).
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is convenient way to call it")]
        public static IUnitOfWorkFactory<TEntity> CreateUnitOfWorkFactory(string connectionString)
        {
            return new HttpContextSqlUnitOfWorkFactory<TEntity>(connectionString);
        }

        /// <summary>
        /// Репозиторий на хранимых процедурах. Команды сущности берут преобразователь из реестра:
        /// сущности без своего преобразователя получают преобразователь по именам по умолчанию.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is convenient way to call it")]
        public static SqlEntityDataRepository<TEntity, TKey> CreateRepository()
        {
            var locator = DependencyServiceLocator.Current;
            if (locator != null && !locator.IsRegistered<ISqlEntityDataMapper<TEntity, TKey>>()
                && !locator.IsDefaultServiceRegistered<ISqlEntityDataMapper<TEntity, TKey>>())
            {
                locator.SetDefaultService(CreateMapper());
            }
            return new SqlEntityDataRepository<TEntity, TKey>();
        }

        /// <summary>
        /// Репозиторий на процедурах, где они заданы, и на построенном SQL в остальном.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is convenient way to call it")]
        public static DynamicSqlEntityDataRepository<TEntity, TKey> CreateMixedRepository()
        {
            return new DynamicSqlEntityDataRepository<TEntity, TKey>();
        }

        /// <summary>
        /// Преобразователь по именам, не передающий в процедуры заданные свойства.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes", Justification = "This is convenient way to call it")]
        public static ISqlEntityDataMapper<TEntity, TKey> CreateMapper(params string[] ignoreToProperties)
        {
            return new BaseSqlEntityDataMapper<TEntity, TKey>(ignoreToProperties);
        }
    }
}
