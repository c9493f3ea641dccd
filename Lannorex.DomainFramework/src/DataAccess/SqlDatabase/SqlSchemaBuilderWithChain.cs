/*
 * Answers schema questions by asking builders in list order and returning the first non-null
 * answer. Add puts a builder at the front and AddDefault at the back. So the newest added builder
 * is asked first, and defaults come after all of them, with the earliest default first.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Цепочка построителей схемы: ответ дает последний добавленный построитель, вернувший
    /// не null; построители по умолчанию опрашиваются последними.
    /// </summary>
    public class SqlSchemaBuilderWithChain : ISqlSchemaBuilderChain
    {
        private readonly List<ISqlSchemaBuilder> _builders = new List<ISqlSchemaBuilder>();

        public void Add(ISqlSchemaBuilder builder)
        {
            _builders.Insert(0, builder);
        }

        public void AddDefault(ISqlSchemaBuilder sqlSchemaBuilder)
        {
            _builders.Add(sqlSchemaBuilder);
        }

        public IList<SqlColumn> GetColumns<T>(SqlConnection connection)
        {
            return GetColumns(typeof(T), connection);
        }

        public IList<SqlColumn> GetColumns(Type type, SqlConnection connection)
        {
            return Ask(p => p.GetColumns(type, connection));
        }

        public IList<SqlProcedureParameter> GetStoredProcedureParameters(SqlConnection connection, SqlTransaction transaction, string sp)
        {
            return Ask(p => p.GetStoredProcedureParameters(connection, transaction, sp));
        }

        public IList<Type> GetUpdateParts<T>()
        {
            return Ask(p => p.GetUpdateParts<T>());
        }

        private T Ask<T>(Func<ISqlSchemaBuilder, T> question) where T : class
        {
            // Select is lazy, so builders after the first non-null answer are never called. No
            // builders, or only null answers, give null.
            return _builders.Select(question).FirstOrDefault(p => p != null);
        }
    }
}
