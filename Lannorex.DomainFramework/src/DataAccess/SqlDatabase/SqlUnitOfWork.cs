using System.Data.SqlClient;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Единица работы SQL Server: подключение и (для транзакционной работы) транзакция.
    /// </summary>
    public class SqlUnitOfWork<T> : IUnitOfWork<T>, IDbUnitOfWork where T : class
    {
        public SqlConnection Connection { get; set; }

        public SqlTransaction Transaction { get; set; }
    }
}
