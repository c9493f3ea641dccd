using System.Data;
using System.Data.SqlClient;
using System.Web;
using Lannorex.DomainFramework.Configuration;

namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Выдает открытые подключения к SQL Server для единиц работы.
    /// </summary>
    public static class SqlConnectionFactoryWrapper
    {
        private const string ConnectionKeyFormat = "SqlConnectionFactoryWrapper_{0}";

        /// <summary>
        /// Для транзакции, а также при AlwaysCreateNewConnection (по умолчанию), создает новое
        /// подключение; иначе отдает одно подключение на контекст для строки подключения.
        /// </summary>
        public static SqlConnection GetOrCreateConnection(HttpContextBase context, string connectionString, bool withTransaction)
        {
            if (withTransaction || DataRepositoryConfiguration.AlwaysCreateSqlConnection)
            {
                return Open(connectionString);
            }

            var key = string.Format(ConnectionKeyFormat, connectionString);
            var connection = context.Items[key] as SqlConnection;
            if (connection == null || connection.State != ConnectionState.Open)
            {
                connection = Open(connectionString);
                context.Items[key] = connection;
            }
            return connection;
        }

        private static SqlConnection Open(string connectionString)
        {
            var connection = new SqlConnection(connectionString);
            connection.Open();
            return connection;
        }
    }
}
