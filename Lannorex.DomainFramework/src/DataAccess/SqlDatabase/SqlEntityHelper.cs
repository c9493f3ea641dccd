using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Static entry point for mapping rules; every lookup goes through the configurator chain,
    /// which can be replaced or extended through the service locator.
    /// </summary>
    public class SqlEntityHelper
    {
        private static IEntityMappingConfiguratorChain _chain;
        private static bool _mainConfiguratorSet;

        protected static IEntityMappingConfigurator MappingConfigurator
        {
            get
            {
                // Without a lock, concurrent first calls can add the default configurator more
                // than once.
                if (!_mainConfiguratorSet)
                {
                    // A registered IEntityMappingConfigurator replaces
                    // DefaultEntityMappingConfigurator as the default; registration must happen
                    // before the first mapping call.
                    var defaultConfigurator = DependencyServiceLocator.Current.IsRegistered<IEntityMappingConfigurator>() ?
                        DependencyServiceLocator.Current.GetInstance<IEntityMappingConfigurator>() :
                        new DefaultEntityMappingConfigurator();

                    Chain.AddDefault(defaultConfigurator);
                    _mainConfiguratorSet = true;
                }

                // Callers receive the whole chain, so successors added through SetSuccessor take
                // part in every lookup.
                return Chain;
            }
        }

        private static IEntityMappingConfiguratorChain Chain
        {
            get
            {
                // The chain is chosen once and cached; registering another chain later has no
                // effect.
                return _chain ?? (_chain =
                    DependencyServiceLocator.Current.IsRegistered<IEntityMappingConfiguratorChain>() ?
                        DependencyServiceLocator.Current.GetInstance<IEntityMappingConfiguratorChain>() :
                        new DefaultEntityMappingConfiguratorWithChain());
            }
        }

        /// <summary>
        /// Adds a configurator to the chain; it can be called before or after the default is set,
        /// and repeated calls add more entries.
        /// </summary>
        public static void SetSuccessor(IEntityMappingConfigurator configurator)
        {
            Chain.Add(configurator);
        }

        /// <summary>
        /// Gets the name of database table of defined entity type (<typeparamref name="T"/>).
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <returns>The name of database table.</returns>
        public static string GetEntityTableName<T>()
        {
            return GetEntityTableName(typeof(T));
        }

        /// <summary>
        /// Gets the name of database table of defined entity type (<paramref name="type"/>).
        /// </summary>
        /// <param name="type">Entity type.</param>
        /// <returns>The name of database table.</returns>
        public static string GetEntityTableName(Type type)
        {
            return MappingConfigurator.GetEntityTableName(type);
        }

        /// <summary>
        /// Gets the name of foreign key column from database table.
        /// </summary>
        /// <param name="property">Property  of entity which is associated with <paramref name="property"/> column.</param>
        /// <returns>The name of foreign key column.</returns>
        public static string GetRelatedPropertyColumnName<T>(string property)
        {
            return GetRelatedPropertyColumnName(typeof(T), property);
        }

        /// <summary>
        /// Gets the name of foreign key column from database table.
        /// </summary>
        /// <param name="type">Entity type.</param>
        /// <param name="property">Property  of entity which is associated with <paramref name="property"/> column.</param>
        /// <returns>The name of foreign key column.</returns>
        private static string GetRelatedPropertyColumnName(Type type, string property)
        {
            return MappingConfigurator.GetRelatedPropertyColumnName(type, property);
        }

        public static bool IsColumnInEntity(Type type, string column)
        {
            // The match is by exact, case-sensitive public property name, with no alias lookup, so
            // "Name" does not match a property "name". More than one property with that name makes
            // GetProperty throw AmbiguousMatchException.
            return type.GetProperty(column) != null;
        }

        /// <summary>
        /// Gets the name of entity's property(ID, CreationDate) which is associated with a column of database table.
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <param name="column">Database table column.</param>
        /// <returns>Entity property</returns>
        public static string GetEntityColumnAlias<T>(string column)
        {
            return GetEntityColumnAlias(typeof(T), column);
        }

        /// <summary>
        /// Gets the name of entity's property(ID, CreationDate) which is associated with a column of database table.
        /// </summary>
        /// <param name="type">Entity type.</param>
        /// <param name="column">Database table column.</param>
        /// <returns>Entity property</returns>
        public static string GetEntityColumnAlias(Type type, string column)
        {
            // The schema builder applies this alias to every kept column; for key columns the key
            // naming rule replaces it afterwards.
            return MappingConfigurator.GetEntityColumnAlias(type, column);
        }

        /// <summary>
        /// Gets the columns of database table which are ignored for defined entity type (<typeparamref name="T"/>).
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <returns>Ignored database table columns.</returns>
        public static IEnumerable<string> GetIgnoredColumns<T>()
        {
            return GetIgnoredColumns(typeof(T));
        }

        /// <summary>
        /// Gets the columns of database table which are ignored for defined entity type (<paramref name="type"/>).
        /// </summary>
        /// <param name="type">Entity type.</param>
        /// <returns>Ignored database table columns.</returns>
        public static IEnumerable<string> GetIgnoredColumns(Type type)
        {
            // Names returned here are compared exactly against SQL column names, not against
            // property aliases.
            return MappingConfigurator.GetIgnoredColumns(type);
        }
    }
}
