using System.Data.SqlClient;

namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Объект, представляющий собой единицу действия - транзакцию для <see cref="EntityDataRepository"/>.
    /// 
    /// <remarks>
    /// Необходимо наследовать его для инкапсуляции состояния транзакционных подключений.
    /// </remarks>
    /// </summary>
    public interface IDbUnitOfWork
    {

        /// <summary>
        /// Подключение к базе данных.
        /// </summary>
        SqlConnection Connection { get; set; }

        /// <summary>
        /// Транзакция работы с базой данных.
        /// </summary>
        SqlTransaction Transaction { get; set; }
    }
}
