/*
 * Translates entity property names into SQL column names for one connection. Column lists come
 * from SchemaBuilder.Current on first use per type and are cached in this instance.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
	internal class EntityToSqlMappingService : IEntityToSqlMappingService
	{
		private readonly SqlConnection _connection;
		private readonly Dictionary<string, IList<SqlColumn>> _entityColumns = new Dictionary<string, IList<SqlColumn>>();

		public EntityToSqlMappingService(SqlConnection connection)
		{
			_connection = connection;
		}

		public string GetSqlNameByEntityName<T>(string entityName)
		{
			return GetSqlNameByEntityName(typeof (T), entityName);
		}

		public string GetSqlNameByEntityName(System.Type type, string entityName)
		{
			return GetSqlNameByEntityName(type, entityName, null);
		}

		/// <summary>
		/// The cache key joins the connection string with the type's full name, so the same type
		/// bound to two databases keeps separate column lists. A property with no matching column
		/// is returned unchanged. For example, alias "t" with property "Title" mapped to column
		/// "title_col" gives t.[title_col]; without an alias the result is title_col, without
		/// brackets.
		/// </summary>
		public string GetSqlNameByEntityName(System.Type type, string entityName, string alias)
		{
			//for supporting multiply bind data source under one data repository!
			var key = string.Format("{0}{1}", _connection.ConnectionString, type.FullName);
			if (!_entityColumns.ContainsKey(key)) 
				_entityColumns[key] = SchemaBuilder.Current.GetColumns(type, _connection);

			var column = _entityColumns[key].FirstOrDefault(p => p.EntityPropertyName == entityName);
			entityName = column == null ? entityName : column.SqlColumnName;

			if (!string.IsNullOrEmpty(alias))
			{
				entityName = string.Format("{0}.[{1}]", alias, entityName);
			}
			return entityName;
		}
	}
}
