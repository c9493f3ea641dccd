using System;
using System.Data;
using System.Data.SqlClient;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Команды к базе данных, в которой хранятся сущности заданного типа.
    /// </summary>
    internal static class SqlDatabaseHelper
    {
        /// <summary>
        /// Команда на подключении (и в транзакции) текущей единицы работы типа <paramref name="type"/>.
        /// </summary>
        public static SqlCommand CreateCommandForType(string commandText, Type type, CommandType commandType)
        {
            var factoryType = typeof(IUnitOfWorkFactory<>).MakeGenericType(type);
            var factory = DependencyServiceLocator.Current.GetInstance(factoryType);
            if (factory == null)
            {
                throw new UnitOfWorkFactoryNotDefinedException();
            }
            var unitOfWork = factoryType.GetMethod("Get", Type.EmptyTypes).Invoke(factory, null) as IDbUnitOfWork;
            if (unitOfWork == null)
            {
                throw new UnitOfWorkNotDefinedException();
            }
            return new SqlCommand(commandText, unitOfWork.Connection, unitOfWork.Transaction) { CommandType = commandType };
        }
    }
}
