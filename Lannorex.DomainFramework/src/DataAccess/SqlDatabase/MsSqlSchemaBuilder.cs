using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// The builder for reflection internal database model to work with domain model.
    /// </summary>
    public class MsSqlSchemaBuilder : ISqlSchemaBuilder
    {
        private readonly object _syncRoot = new object();
        private static readonly ConcurrentDictionary<string, IList<SqlColumn>> _entityColumns = new ConcurrentDictionary<string, IList<SqlColumn>>();

        private static readonly ConcurrentDictionary<string, IList<SqlProcedureParameter>> _spParameters = new ConcurrentDictionary<string, IList<SqlProcedureParameter>>();

        /// <summary>
        /// Returns a columns list which contained in a table associated with defined entity (<typeparamref name="T"/>).
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <param name="connection">Database connection.</param>
        /// <returns>Table columns list</returns>
        public virtual IList<SqlColumn> GetColumns<T>(SqlConnection connection)
        {
            return GetColumns(typeof(T), connection);
        }

        /// <summary>
        /// Returns a columns list which contained in a table associated with defined entity (<paramref name="type"/>).
        /// </summary>
        /// <param name="type">Entity type.</param>
        /// <param name="connection">Database connection.</param>
        /// <returns>Table columns list</returns>
        public virtual IList<SqlColumn> GetColumns(Type type, SqlConnection connection)
        {
            // The cache key joins the connection string with the full type name, so each entity
            // type has its own cached column list for a given connection.
            var index = string.Format("{0}{1}", connection.ConnectionString, type.FullName);
            // The factory may run more than once for the same key under concurrent calls; only one
            // result is kept, so it must have no side effects beyond the queries.
            return _entityColumns.GetOrAdd(index, key =>
            {
                var tableName = SqlEntityHelper.GetEntityTableName(type);
                var columns = GetTableColumns(type, tableName).ToList();
                // Only columns whose name matches a public property of the entity stay; a column
                // renamed through an alias still needs a property of the same name to pass this
                // filter.
                var entityColumns = columns.Where(p => SqlEntityHelper.IsColumnInEntity(type, p.SqlColumnName)).ToList();
                
                entityColumns.ForEach(p => p.EntityPropertyName = SqlEntityHelper.GetEntityColumnAlias(type, p.SqlColumnName));

                // Mark the primary keys as an entity's ID.
                var keys = GetPrimaryKeys(type, tableName).ToList();
                // Key columns are handled after aliasing so that the key naming below overrides
                // any alias given to them.
                foreach (var keyColumn in keys)
                {
                    var column = entityColumns.FirstOrDefault(p => p.SqlColumnName == keyColumn);
                    // A key column with no matching entity property is still added, so updates and
                    // deletes can address the row by its key.
                    if (column == null)
                    {
                        column = new SqlColumn { SqlColumnName = keyColumn };

                        // If name exists in selected columns, but not in entity differences.
                        if (columns.Any(c => c.SqlColumnName == keyColumn && c.IsIdentity))
                        {
                            column.IsIdentity = true;
                        }

                        entityColumns.Add(column);
                    }

                    column.IsPrimaryKey = true;
                    // With a composite key each column maps to "Id_" plus its name, e.g. keys
                    // OrderId and LineNo give "Id_OrderId" and "Id_LineNo". A single key named
                    // "id" in any case gets an empty alias; any other single key maps to "Id".
                    column.EntityPropertyName = keys.Count > 1 ? string.Format("Id_{0}", keyColumn) : (keyColumn.ToLower() == "id" ? "" : "Id");
                }

                var ignoredColumns = SqlEntityHelper.GetIgnoredColumns(type).ToList();

                // Ignored columns are removed last, so a key column listed as ignored is dropped
                // even after being added above.
                return entityColumns
                    .Where(p => !ignoredColumns.Contains(p.SqlColumnName))
                    .ToList();
            });
        }

        /// <summary>
        /// Returns a parameters list which is needed to call stored procedure.
        /// </summary>
        /// <param name="connection">Database connection.</param>
        /// <param name="transaction">DataBase transaction.</param>
        /// <param name="sp">Stored procedure.</param>
        /// <returns>Parameters list which is needed to call stored procedure.</returns>
        public virtual IList<SqlProcedureParameter> GetStoredProcedureParameters(SqlConnection connection, SqlTransaction transaction, string sp)
        {
            // Parameters are cached by connection string and procedure name, so the first caller
            // on a given connection decides the result for every later caller on it.
            return _spParameters.GetOrAdd(string.Format("{0}{1}", connection.ConnectionString, sp), index =>
            {
                // The first result set lists every parameter; the second lists the columns of
                // table-valued parameters in column order and attaches them to the matching
                // parameter.
                var command = new SqlCommand(@"
select REPLACE(p.name, '@', '') Name
FROM sys.objects o
INNER JOIN sys.parameters p ON p.object_id = o.object_id
WHERE o.name = @p0

select REPLACE(p.name, '@', '') Name, c.name as column_name, c.system_type_id, c.max_length
from sys.parameters p
inner join sys.objects o on p.object_id = o.object_id
inner join sys.table_types tt on tt.user_type_id=p.user_type_id
inner join sys.columns c on c.object_id = tt.type_table_object_id
WHERE o.name = @p0
order by c.column_id", connection, transaction);

                command.Parameters.Add("p0", SqlDbType.NVarChar).Value = sp;

                var parameters = new List<SqlProcedureParameter>();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        parameters.Add(new SqlProcedureParameter(reader["Name"].ToString()));
                    }

                    reader.NextResult();

                    while (reader.Read())
                    {
                        var name = reader["Name"].ToString();

                        var parameter = parameters.FirstOrDefault(p => p.Name == name);
                        // Column rows whose parameter name was not in the first result set are
                        // skipped.
                        if (parameter != null)
                        {
                            parameter.Columns.Add(new SqlColumn { SqlColumnName = reader["column_name"].ToString() });
                        }
                    }

                    reader.Close();
                }

                return parameters;
            });
        }

        /// <summary>
        /// Returns the order of entities processing (<typeparamref name="T"/>) when inserting and updating.
        /// </summary>
        public virtual IList<Type> GetUpdateParts<T>()
        {
            // Returning null tells callers this builder defines no processing order.
            return null;
        }

        /// <summary>
        /// The reader runs lazily: the query executes only when the result is enumerated, and the
        /// command's connection must be open at that point.
        /// </summary>
        private static IEnumerable<SqlColumn> GetTableColumns(Type type, string tableName)
        {
            var command = SqlDatabaseHelper.CreateCommandForType(@"select c.name, c.is_identity from sys.columns c
                             inner join sys.objects o on o.object_id = c.object_id
                             where o.name = @p0", type, CommandType.Text);

            command.Parameters.Add("p0", SqlDbType.NVarChar).Value = tableName;

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var column = new SqlColumn
                    {
                        SqlColumnName = reader["Name"].ToString(),
                        IsIdentity = Convert.ToBoolean(reader["is_identity"])
                    };

                    yield return column;
                }

                reader.Close();
            }
        }

        /// <summary>
        /// sp_pkeys returns one row per key column, so a composite key yields several names.
        /// </summary>
        private static IEnumerable<string> GetPrimaryKeys(Type type, string tableName)
        {
            var command = SqlDatabaseHelper.CreateCommandForType("sp_pkeys", type, CommandType.StoredProcedure);

            command.Parameters.Add("@table_name", SqlDbType.NVarChar).Value = tableName;

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    yield return reader["COLUMN_NAME"].ToString();
                }

                reader.Close();
            }
        }
    }
}
