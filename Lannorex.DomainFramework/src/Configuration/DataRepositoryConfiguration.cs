/*
 * Reads two appSettings entries. One holds the name of a connection string entry, and that entry's
 * value is returned. The other holds a boolean flag that defaults to true. Both properties read
 * the configuration again on each access. Both throw ConfigurationErrorsException when a value is
 * missing or malformed.
 */
using System.Configuration;

namespace Lannorex.DomainFramework.Configuration
{
    /// <summary>
    /// Provides data repository configuration.
    /// </summary>
    public static class DataRepositoryConfiguration
    {
        const string SqlConnectionStringKey = "CurrentSqlConnection";
        const string SqlConnectionCreationBehaviourKey = "AlwaysCreateNewConnection";

        /// <summary>
        /// Gets the sql connection string.
        /// </summary>
        /// <value>The sql connection string.</value>
        public static string SqlConnectionString
        {
            get
            {
                string sqlConnectionString = string.Empty;
                if (ConfigurationManager.AppSettings[SqlConnectionStringKey] != null)
                {
                    // The appSetting holds a name, not the connection string itself. An unknown
                    // name falls back to a blank ConnectionStringSettings, so the emptiness check
                    // below throws instead of a null dereference.
                    var sqlConnection = ConfigurationManager.ConnectionStrings[ConfigurationManager.AppSettings[SqlConnectionStringKey]]
                        ?? new ConnectionStringSettings();
                    
                    sqlConnectionString = sqlConnection.ConnectionString;
                }

                if (string.IsNullOrEmpty(sqlConnectionString))
                {
                    throw new ConfigurationErrorsException("CurrentSqlConnection isn't defined");
                }

                return sqlConnectionString;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [always create SQL connection].
        /// </summary>
        /// <value><c>true</c> if [create new SQL connection] otherwise, <c>false</c>.</value>
        public static bool AlwaysCreateSqlConnection
        {
            get
            {
                // If the key is absent the result stays true. If it is present it must parse with
                // bool.TryParse. For example, "False" gives false, while "no" throws.
                var alwaysCreateNewConnection = true;
                if (ConfigurationManager.AppSettings[SqlConnectionCreationBehaviourKey] != null)
                {
                    var value = ConfigurationManager.AppSettings[SqlConnectionCreationBehaviourKey];
                    if (!bool.TryParse(value, out alwaysCreateNewConnection))
                    {
                        throw new ConfigurationErrorsException("SqlConnectionCreationBehaviour isn't properly defined");
                    }
                }

                return alwaysCreateNewConnection;
            }
        }
    }
}
