using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Выполнение хранимых процедур и запросов на подключении и в транзакции единицы работы.
    /// Параметры процедуры строит преобразователь (MapTo); передаются только параметры,
    /// объявленные процедурой (по схеме из <see cref="SchemaBuilder"/>), и возвращаемое значение.
    /// Строки результата читает преобразователь (MapFrom / MapFromMulti).
    /// </summary>
    public static class SqlUtility<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Выполняет процедуру и читает каждую строку первого результата в сущность.
        /// </summary>
        public static IEnumerable<TEntity> ExecuteReader(SqlConnection connection, SqlTransaction transaction, string sp, object parameters, ISqlEntityDataMapper<TEntity, TKey> mapper)
        {
            return ExecuteReader(connection, transaction, sp, MapParameters(connection, transaction, sp, parameters, mapper, false), mapper, CommandType.StoredProcedure);
        }

        /// <summary>
        /// Выполняет запрос (текст или процедуру) с готовыми параметрами и читает строки первого результата.
        /// </summary>
        public static IEnumerable<TEntity> ExecuteReader(SqlConnection connection, SqlTransaction transaction, string query, IList<SqlParameter> parameters, ISqlEntityDataMapper<TEntity, TKey> mapper, CommandType commandType)
        {
            Guard.ArgumentNotNull(mapper, "mapper");
            var result = new List<TEntity>();
            using (var command = CreateCommand(connection, transaction, query, parameters, commandType))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(mapper.MapFrom(query, reader));
                }
            }
            return result;
        }

        /// <summary>
        /// Выполняет процедуру с несколькими результатами и собирает их по порядку в одну сущность:
        /// каждая строка результата номер i передается в MapFromMulti с index = i.
        /// </summary>
        public static TEntity ExecuteMultiReader(SqlConnection connection, SqlTransaction transaction, string sp, object parameters, ISqlEntityDataMapper<TEntity, TKey> mapper)
        {
            Guard.ArgumentNotNull(mapper, "mapper");
            TEntity result = null;
            var index = 0;
            var sqlParameters = MapParameters(connection, transaction, sp, parameters, mapper, false);
            using (var command = CreateCommand(connection, transaction, sp, sqlParameters, CommandType.StoredProcedure))
            using (var reader = command.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        result = mapper.MapFromMulti(sp, reader, result, index);
                    }
                    index++;
                }
                while (reader.NextResult());
            }
            return result;
        }

        /// <summary>
        /// Выполняет процедуру. С <paramref name="isForCreate"/> возвращает ключ новой записи.
        /// </summary>
        public static TKey ExecuteNonQuery(SqlConnection connection, SqlTransaction transaction, string sp, object parameters, ISqlEntityDataMapper<TEntity, TKey> mapper, bool isForCreate = false)
        {
            return ExecuteNonQuery(connection, transaction, sp, MapParameters(connection, transaction, sp, parameters, mapper, isForCreate), mapper, CommandType.StoredProcedure, isForCreate);
        }

        /// <summary>
        /// Выполняет запрос с готовыми параметрами. С <paramref name="returnIdentity"/> возвращает ключ
        /// новой записи: код возврата процедуры (RETURN), а если он 0 или его нет - первую колонку
        /// первой строки результата (например, SELECT SCOPE_IDENTITY()).
        /// </summary>
        public static TKey ExecuteNonQuery(SqlConnection connection, SqlTransaction transaction, string query, IList<SqlParameter> parameters, ISqlEntityDataMapper<TEntity, TKey> mapper, CommandType commandType, bool returnIdentity)
        {
            parameters = parameters ?? new List<SqlParameter>();
            if (!returnIdentity)
            {
                using (var command = CreateCommand(connection, transaction, query, parameters, commandType))
                {
                    command.ExecuteNonQuery();
                }
                return default(TKey);
            }

            var returnParameter = parameters.FirstOrDefault(p => p.Direction == ParameterDirection.ReturnValue);
            var ownReturnParameter = returnParameter == null && commandType == CommandType.StoredProcedure
                ? new SqlParameter("@RETURN_VALUE", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue }
                : null;
            if (ownReturnParameter != null)
            {
                parameters = parameters.Concat(new[] { ownReturnParameter }).ToList();
            }

            object scalar;
            using (var command = CreateCommand(connection, transaction, query, parameters, commandType))
            {
                scalar = command.ExecuteScalar();
            }

            return ToKey(Returned(returnParameter ?? ownReturnParameter, scalar));
        }

        /// <summary>
        /// Выполняет процедуру с параметрами из сущности и переносит в нее выходные значения
        /// (ReturnValue, Output, InputOutput) через MapFrom(sp, entity, values). Код возврата 0
        /// заменяется первой колонкой первой строки результата, если она есть.
        /// </summary>
        public static void ExecuteNonQueryWithMapping(SqlConnection connection, SqlTransaction transaction, string sp, TEntity entity, ISqlEntityDataMapper<TEntity, TKey> mapper, bool isForCreate)
        {
            Guard.ArgumentNotNull(entity, "entity");
            var parameters = MapParameters(connection, transaction, sp, entity, mapper, isForCreate);
            object scalar;
            using (var command = CreateCommand(connection, transaction, sp, parameters, CommandType.StoredProcedure))
            {
                scalar = command.ExecuteScalar();
            }

            var values = new Dictionary<string, object>();
            foreach (var parameter in parameters.Where(p => p.Direction != ParameterDirection.Input))
            {
                values[parameter.ParameterName.TrimStart('@')] = parameter.Direction == ParameterDirection.ReturnValue
                    ? Returned(parameter, scalar)
                    : (parameter.Value == DBNull.Value ? null : parameter.Value);
            }
            mapper.MapFrom(sp, entity, values);
        }

        /// <summary>
        /// Параметры от преобразователя без тех, которые процедура не объявляет (если схема
        /// процедуры известна).
        /// </summary>
        private static IList<SqlParameter> MapParameters(SqlConnection connection, SqlTransaction transaction, string sp, object parameters, ISqlEntityDataMapper<TEntity, TKey> mapper, bool isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(mapper, "mapper");
            IList<SqlParameter> result = parameters == null ? new List<SqlParameter>() : mapper.MapTo(sp, parameters, isForCreate) ?? new List<SqlParameter>();
            var declared = SchemaBuilder.Current.GetStoredProcedureParameters(connection, transaction, sp);
            if (declared == null || declared.Count == 0)
            {
                return result;
            }
            return result
                .Where(p => p.Direction == ParameterDirection.ReturnValue
                    || declared.Any(d => string.Equals(d.Name.TrimStart('@'), p.ParameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }

        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, string text, IEnumerable<SqlParameter> parameters, CommandType commandType)
        {
            Guard.ArgumentNotNull(connection, "connection");
            var command = new SqlCommand(text, connection, transaction) { CommandType = commandType };
            foreach (var parameter in parameters ?? new SqlParameter[0])
            {
                if (parameter.Value == null && parameter.Direction != ParameterDirection.ReturnValue)
                {
                    parameter.Value = DBNull.Value;
                }
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>
        /// Код возврата процедуры, а если он 0 или не задан - значение первой колонки первой строки.
        /// </summary>
        private static object Returned(SqlParameter returnParameter, object scalar)
        {
            var value = returnParameter == null ? null : returnParameter.Value;
            if (value == null || value == DBNull.Value || (value is int && (int)value == 0))
            {
                value = scalar == DBNull.Value ? null : scalar ?? value;
            }
            return value == DBNull.Value ? null : value;
        }

        private static TKey ToKey(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return default(TKey);
            }
            if (value is TKey)
            {
                return (TKey)value;
            }
            if (typeof(TKey) == typeof(Guid))
            {
                return (TKey)(object)new Guid(value.ToString());
            }
            return (TKey)Convert.ChangeType(value, typeof(TKey), CultureInfo.InvariantCulture);
        }
    }
}
