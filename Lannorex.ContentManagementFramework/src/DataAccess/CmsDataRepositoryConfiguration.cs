using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.DataAccess
{
    /// <summary>
    /// Содержит набор свойств и методов предметной области конфигурации репозиториев данных целевой системы.
    /// </summary>
    public static class CmsDataRepositoryConfiguration
    {
        /// <summary>
        /// Maps a type's full name to a connection string. The map is shared by the whole process.
        /// </summary>
        private static Dictionary<string, string> _repositoryConfigurations = new Dictionary<string, string>();

        /// <summary>
        /// Определяет строку подключения к репозиторию данных для обслуживания соответствующей сущности предметной области.
        /// </summary>
        /// <param name="typeFor">Тип сущности, для которой определена строка подключения.</param>
        /// <returns>Строка подключения к репозиторию данных.</returns>
        public static string DefineConnectionString(Type typeFor)
        {
            Lannorex.DomainFramework.Common.Guard.ArgumentNotNull(typeFor, "typeFor");

            // Only the exact type is looked up, never its base or derived types. Without a
            // registration, the global SqlConnectionString is used.
            return _repositoryConfigurations.ContainsKey(GenerateEntityKey(typeFor))
                   ? _repositoryConfigurations[GenerateEntityKey(typeFor)]
                   : Lannorex.DomainFramework.Configuration.DataRepositoryConfiguration.SqlConnectionString;
        }

        /// <summary>
        /// Регистрирует строку подключения к репозиторию данных для обслуживания сущности предметной области.
        /// </summary>
        /// <typeparam name="TEntity">Тип сущности.</typeparam>
        /// <param name="connectionString">Строка подключения к репозиторию данных.</param>
        public static void RegisterConnectionString<TEntity>(string connectionString)
            where TEntity : class, Lannorex.DomainFramework.Domain.IEntityObject
        {
            RegisterConnectionString(typeof (TEntity), connectionString);
        }

        /// <summary>
        /// Регистрирует строку подключения к репозиторию данных для обслуживания сущности предметной области.
        /// </summary>
        /// <param name="typeFor">Тип сущности, для обслуживания которой осуществляется регистрация.</param>
        /// <param name="connectionString">Строка подключения к репозиторию данных.</param>
        public static void RegisterConnectionString(Type typeFor, string connectionString)
        {
            Lannorex.DomainFramework.Common.Guard.ArgumentNotNull(typeFor, "typeFor");
            Lannorex.DomainFramework.Common.Guard.ArgumentNotEmpty(connectionString, "connectionString");

            // The key is computed outside the lock because it depends only on the type.
            var key = GenerateEntityKey(typeFor);

            // Registrations take the lock. Registering the same type again replaces the earlier
            // string.
            lock (_repositoryConfigurations)
            {
                if (_repositoryConfigurations.ContainsKey(key))
                {
                    _repositoryConfigurations[key] = connectionString;
                }
                else
                {
                    _repositoryConfigurations.Add(key, connectionString);
                }
            }
        }

        private static string GenerateEntityKey(Type typeFor)
        {
            // The full name includes the namespace, so same-named types in different namespaces
            // get separate entries.
            return typeFor.FullName;
        }
    }
}
