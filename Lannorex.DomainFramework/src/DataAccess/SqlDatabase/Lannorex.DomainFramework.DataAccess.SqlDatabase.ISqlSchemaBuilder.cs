using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Построитель схемы данных
    /// </summary>
    public interface ISqlSchemaBuilder
    {
        /// <summary>
        /// Возвращает колонки для типа сущности
        /// </summary>
        IList<SqlColumn> GetColumns<T>(SqlConnection connection);

        /// <summary>
        /// Возвращает колонки для типа сущности
        /// </summary>
        IList<SqlColumn> GetColumns(Type type, SqlConnection connection);

        /// <summary>
        /// Возвращает параметры хранимой процедуры
        /// </summary>
        IList<SqlProcedureParameter> GetStoredProcedureParameters(SqlConnection connection, SqlTransaction transaction, string sp);

        /// <summary>
        /// Возвращает типы частей обновления сущности
        /// </summary>
        IList<Type> GetUpdateParts<T>();
    }
}
