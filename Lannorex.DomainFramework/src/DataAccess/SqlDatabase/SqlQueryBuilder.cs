/*
 * Builds SQL Server text and parameter lists for DELETE, INSERT, UPDATE and SELECT statements over
 * entity types, caching most results in a process-wide dictionary. Each public Build method forms
 * a cache key and, on a miss, assembles the statement from columns supplied by
 * SchemaBuilder.Current, WHERE clauses produced by ExpressionToSqlTransformer, and FROM/JOIN text
 * derived from the related properties the expressions touch. Select lists come from a projection
 * lambda: the whole entity, a single member, or an anonymous-type constructor. Related entities
 * are added with LEFT JOIN, recursively for nested relations. Updates built for a field tracker
 * skip the cache, because their column set depends on what changed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Collections.Concurrent;
using System.Reflection;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
	internal class SqlQueryBuilder
	{
		/// <summary>
		/// Shared by all threads and connections. The key joins the connection string, the entity's
		/// full type name, the operation and the string form of any expressions, so two expressions
		/// that print the same share one entry. No code here removes entries.
		/// </summary>
		private static readonly ConcurrentDictionary<string, SqlQueryInfo> _queries = new ConcurrentDictionary<string, SqlQueryInfo>();

		/// <summary>
		/// A new transformer is built on each call. The alias prefixes column references in the
		/// WHERE text; delete queries pass the empty default because their table has no alias.
		/// </summary>
		private static ExpressionToSqlTransformer GetTransformer(SqlConnection connection, string alias = "")
		{
			var transformRules = new ExpressionToSqlTransformRulesService();
			var mappingService = new EntityToSqlMappingService(connection);
			var transformer = new ExpressionToSqlTransformer(transformRules, mappingService, alias);
			return transformer;
		}

		public static SqlQueryInfo BuildDeleteQuery<TEntity>(SqlConnection connection, Expression<Func<TEntity, bool>> expression)
		{
			var key = String.Format("{0}{1}DELETE{2}", connection.ConnectionString, typeof(TEntity).FullName, expression);
			return _queries.GetOrAdd(key, index =>
			{
				var whereSqlInfo = expression != null ? GetTransformer(connection).GetWhereSqlFromExpression(expression) : new SqlQueryInfo();
				// The NOLOCK hint is turned off here because SQL Server rejects that hint on the
				// target table of a DELETE.
				var fromStatement = GenerateFromStatement<TEntity>(whereSqlInfo.RelatedProperties, connection, "", false);
				// A null expression gives an unconditional DELETE of the whole table, with
				// parameters taken from an empty SqlQueryInfo.
				var whereStatement = expression == null ? string.Format("DELETE FROM {0}", fromStatement) : string.Format("DELETE FROM {0} WHERE {1}", fromStatement, whereSqlInfo.Query);
				Trace.TraceInformation(whereStatement);
				return new SqlQueryInfo { Query = whereStatement, Parameters = whereSqlInfo.Parameters };
			});
		}

		public static SqlQueryInfo BuildInsertQuery<TEntity>(SqlConnection connection)
		{
			var key = String.Format("{0}{1}INSERT", connection.ConnectionString, typeof(TEntity).FullName);
			return _queries.GetOrAdd(key, index =>
			{
				var insertSqlInfo = GenerateInsertStatement<TEntity>(connection);
				// Identity columns are left out of the column list, and SELECT SCOPE_IDENTITY() in
				// the same batch returns the identity value generated by this insert.
				var insertStatement = string.Format("INSERT INTO {0} ({1}) VALUES ({2}) SELECT SCOPE_IDENTITY()",
					SqlEntityHelper.GetEntityTableName<TEntity>(), insertSqlInfo.Query, GenerateInsertValuesStatement(insertSqlInfo.Parameters));
				return new SqlQueryInfo
				{
					Query = insertStatement,
					Parameters = insertSqlInfo.Parameters.Union(insertSqlInfo.Parameters).ToList()
				};
			});
		}

		/// <summary>
		/// With a tracker that reports no changed fields, null is returned and no SQL is built.
		/// With changes, the statement is rebuilt on every call because the key has no field list.
		/// Without a tracker, all non-key columns are updated and the result is cached.
		/// </summary>
		public static SqlQueryInfo BuildUpdateQuery<TEntity>(SqlConnection connection, IFieldTracker fieldTracker)
		{
			var key = String.Format("{0}{1}UPDATE", connection.ConnectionString, typeof(TEntity).FullName);
			if (fieldTracker != null)
			{
				if (!fieldTracker.GetUpdatedFields().Any())
				{
					return null;
				}

				return InternalBuildUpdateQuery<TEntity>(connection, fieldTracker);
			}

			return _queries.GetOrAdd(key, index => InternalBuildUpdateQuery<TEntity>(connection, fieldTracker));
		}

		private static SqlQueryInfo InternalBuildUpdateQuery<TEntity>(SqlConnection connection, IFieldTracker fieldTracker)
		{
			// The primary-key WHERE clause is repeated after each SET fragment, so every UPDATE in
			// the batch targets the same row.
			var updateWhereSqlInfo = GenerateUpdateWhereStatement<TEntity>(connection);

			var sb = new StringBuilder();

			var updates = fieldTracker == null ? GenerateUpdateStatement<TEntity>(connection) : GenerateUpdateStatement<TEntity>(connection, fieldTracker.GetUpdatedFields());
			// All() on an empty list is true, so having no fragments also returns null, and
			// updates[0] below is never reached on an empty list.
			if (updates.All(u => string.IsNullOrEmpty(u.Query)))
			{
				return null;
			}
			foreach (var update in updates)
			{
				// Each fragment becomes its own UPDATE statement, separated by spaces into one
				// batch.
				var updateStatement = string.Format("UPDATE {0} SET {1} WHERE {2}", SqlEntityHelper.GetEntityTableName<TEntity>(), update.Query, updateWhereSqlInfo.Query);
				sb.AppendFormat("{0} ", updateStatement);
			}
			
			// Only the first fragment's parameters are taken, because GenerateUpdateStatement
			// hands every fragment the same parameter list.
			return new SqlQueryInfo
			{
				Query = sb.ToString(),
				Parameters = updates[0].Parameters.Union(updateWhereSqlInfo.Parameters).ToList()
			};
		}

		public static SqlQueryInfo BuildFindQuery<TEntity>(SqlConnection connection,
			Expression<Func<TEntity, bool>> expression)
		{
			// Builds p => (object)p, which GenerateSelectStatement unwraps to the bare parameter
			// so that every column of the entity is selected.
			ParameterExpression p = Expression.Parameter(typeof(TEntity), "p");
			return BuildFindQuery(connection, expression, Expression.Lambda<Func<TEntity, object>>(Expression.Convert(p, typeof(object)), p));
		}

		public static SqlQueryInfo BuildFindQuery<TEntity>(SqlConnection connection,
			Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> columnsExpression)
		{
			var key = String.Format("{0}{1}FIND{2}{3}", connection.ConnectionString, typeof(TEntity).FullName, expression, columnsExpression);
			return _queries.GetOrAdd(key, index =>
			{
				var queryFormat = expression == null ? "SELECT {0} FROM {1}" : "SELECT {0} FROM {1} WHERE {2}";
				// The "p" alias must match the alias given to the transformer and the FROM clause
				// so that column references resolve.
				var selectSqlInfo = GenerateSelectStatement<TEntity>("p", columnsExpression.Body, connection);
				var whereSqlInfo = expression != null
					? GetTransformer(connection, "p").GetWhereSqlFromExpression(expression)
					: new SqlQueryInfo();
				// Relations reached from the projection and from the filter are merged, so the
				// FROM clause joins every table that either one references.
				var relatedPropertyCollection = selectSqlInfo.RelatedProperties ?? new RelatedPropertyCollection();
				relatedPropertyCollection.AddCollection(whereSqlInfo.RelatedProperties);
				var fromStatement = GenerateFromStatement<TEntity>(relatedPropertyCollection, connection, "p");

				// The WHERE result object is reused, so its Parameters become the query's. With a
				// null filter the format has no {2} slot and the empty WHERE text is dropped.
				whereSqlInfo.Query = string.Format(queryFormat, selectSqlInfo.Query, fromStatement, whereSqlInfo.Query);
				Trace.TraceInformation(whereSqlInfo.Query);
				return whereSqlInfo;
			});
		}

		private static IEnumerable<SqlColumn> GetPropertyForSelect(MemberExpression expression, RelatedPropertyCollection relatedProperties, SqlConnection connection)
		{

			// A member whose type is an entity registers its relation and selects all of that
			// entity's columns under the alias built for it.
			if (typeof(IEntityObject).IsAssignableFrom(expression.Member.GetMemberType()))
			{
				var propAlias = AliasBuilder.BuildAlias(expression, "p");
				var relatedProperty = AliasBuilder.BuildRelatedProperty(expression);
				if (relatedProperty != null)
				{
					relatedProperties.Add(relatedProperty);
				}
				return GetAllPropertiesForSelect(expression.Member.GetMemberType(), propAlias, expression, connection);
			}
			// For a scalar member, the owning expression is registered as a relation. Columns of
			// the owner's type are then kept when they are primary keys or when their entity
			// property name matches the member name, falling back to the SQL column name when that
			// is empty. For example, p.Customer.Name selects Customer's key columns and its Name
			// column.
			var relProperty = AliasBuilder.BuildRelatedProperty(expression.Expression);
			if (relProperty != null)
			{
				relatedProperties.Add(relProperty);
			}
			var propAlias2 = AliasBuilder.BuildAlias(expression.Expression, "p");
			return SchemaBuilder.Current.GetColumns(expression.Expression.Type, connection)
				.Where(p => p.IsPrimaryKey || (string.IsNullOrEmpty(p.EntityPropertyName) ? p.SqlColumnName : p.EntityPropertyName) == expression.Member.Name)
				.Select(p => new SqlColumn
				{
					SqlColumnName = string.Format("{0}.{1}", propAlias2, p.SqlColumnName),
					EntityPropertyName = BuildFullPropertyName(expression.Expression as MemberExpression, string.IsNullOrEmpty(p.EntityPropertyName) ? p.SqlColumnName : p.EntityPropertyName)
				});
		}

		private static IEnumerable<SqlColumn> GetAllPropertiesForSelect(Type entityType, string alias, MemberExpression expression, SqlConnection connection)
		{
			return SchemaBuilder.Current.GetColumns(entityType, connection).Select(p => new SqlColumn
			{
				SqlColumnName = string.Format("{0}.[{1}]", alias, p.SqlColumnName),
				EntityPropertyName = BuildFullPropertyName(expression, string.IsNullOrEmpty(p.EntityPropertyName) ? p.SqlColumnName : p.EntityPropertyName)
			});
		}

		/// <summary>
		/// Walks the member chain inward and stops at the lambda parameter, then reverses it. For
		/// example, the expression p.Order.Customer with "Id" collects Customer, Order, which
		/// reverse to Order, Customer, and gives "Order_Customer_Id". A null expression returns
		/// just the property name.
		/// </summary>
		private static string BuildFullPropertyName(MemberExpression expression, string propertyName)
		{
			// Определим путь до свойства
			var list = new List<string>();
			while (expression != null)
			{
				list.Add(expression.Member.Name);
				expression = expression.Expression as MemberExpression;
			}
			list.Reverse();
			list.Add(propertyName);
			return String.Join("_", list.ToArray());
		}

		private static SqlQueryInfo GenerateInsertStatement<TEntity>(SqlConnection connection)
		{
			var columns = SchemaBuilder.Current.GetColumns<TEntity>(connection).Where(p => !p.IsIdentity).ToList();
			var query = String.Join(",", columns.Select(p => String.Format("[{0}]", p.SqlColumnName)).ToArray());
			return new SqlQueryInfo
			{
				Query = query,
				Parameters = columns.Select(p=>EntityParameterBuilder<TEntity>.BuildPropertyDelegate(p.EffectiveName)).ToList()
			};
		}

		private static string GenerateInsertValuesStatement(IEnumerable<SqlParameterInfo> parameters)
		{
			return String.Join(",", parameters.Select(p => String.Format("@{0}", p.Name)).ToArray());
		}

		private static List<SqlQueryInfo> GenerateUpdateStatement<TEntity>(SqlConnection connection, IEnumerable<string> updatedFields = null)
		{
			var result = new List<SqlQueryInfo>();

			// Primary keys are excluded because they belong in the WHERE clause. When
			// updatedFields is given, columns are further filtered by EffectiveName.
			List<SqlColumn> columns = SchemaBuilder.Current.GetColumns<TEntity>(connection)
				.Where(p => !p.IsPrimaryKey)
				.ToList();
			if (updatedFields != null)
			{
				columns = columns
					.Where(p => updatedFields.Contains(p.EffectiveName))
					.ToList();
			}

			var updateParts = SchemaBuilder.Current.GetUpdateParts<TEntity>();
			var parameters = columns
				.Select(p => EntityParameterBuilder<TEntity>.BuildPropertyDelegate(p.EffectiveName))
				.ToList();

			// With no update parts there is one SET fragment covering every remaining column.
			if (updateParts == null || updateParts.Count == 0)
			{
				var query = String.Join(",", columns.Select(p => String.Format("[{0}] = @{1}", p.SqlColumnName, p.EffectiveName)).ToArray());
				result.Add(new SqlQueryInfo
				{
					Query = query,
					Parameters = parameters
				});
				return result;
			}

			// With update parts, each part type yields a fragment of the columns matching its own
			// declared public instance properties. Parts with no match are skipped. For example,
			// parts A{X} and B{Y} over columns X, Y and Z give "[X] = @X" and "[Y] = @Y", and Z
			// lands in neither.
			foreach (var updatePart in updateParts)
			{
				var typeProperties = updatePart.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.Select(p => p.Name);
				var typeColumns = columns.Where(p => typeProperties.Contains(p.EffectiveName))
					.ToList();
				if (typeColumns.Any())
				{
					var query = String.Join(",", typeColumns.Select(p => String.Format("[{0}] = @{1}", p.SqlColumnName, p.EffectiveName)).ToArray());
					result.Add(new SqlQueryInfo
					{
						Query = query,
						Parameters = parameters
					});
				}
			}

			return result;
		}

		private static SqlQueryInfo GenerateUpdateWhereStatement<TEntity>(SqlConnection connection)
		{
			var columns = SchemaBuilder.Current.GetColumns<TEntity>(connection).Where(p => p.IsPrimaryKey).ToList();
			// Key conditions are joined with AND, as in ([Id] = @Id) AND ([Code] = @Code).
			var query = String.Join(" AND ", columns.Select(p => String.Format("([{0}] = @{1})", p.SqlColumnName, p.EffectiveName)).ToArray());
			return new SqlQueryInfo
			{
				Query = query,
				Parameters = columns.Select(p => EntityParameterBuilder<TEntity>.BuildPropertyDelegate(p.EffectiveName)).ToList()
			};
		}

		private static SqlQueryInfo GenerateSelectStatement<TEntity>(string alias, Expression propertiesExpression, SqlConnection connection)
		{
			var result = new SqlQueryInfo { RelatedProperties = new RelatedPropertyCollection() };
			// The Convert node is the boxing to object added by the projection lambda, and it must
			// be stripped before the body shape is inspected.
			if (propertiesExpression.NodeType == ExpressionType.Convert)
			{
				propertiesExpression = ((UnaryExpression)propertiesExpression).Operand;
			}
			if (propertiesExpression is ParameterExpression)
			{
				result.Query = FormatColumnsForSelect(GetAllPropertiesForSelect(typeof(TEntity), alias, null, connection));
				return result;
			}
			
			if (propertiesExpression.NodeType == ExpressionType.MemberAccess)
			{
				var columns = GetPropertyForSelect((MemberExpression)propertiesExpression, result.RelatedProperties, connection);
				result.Query = FormatColumnsForSelect(columns);
				return result;
			}

			// Constructor arguments may be the parameter, which expands to all entity columns, or
			// member accesses. Any other shape throws NotSupportedException.
			if (propertiesExpression.NodeType == ExpressionType.New)
			{
				var newExpression = (NewExpression)propertiesExpression;
				var columns = new List<SqlColumn>();
				foreach (var argument in newExpression.Arguments)
				{
					var parameterExpression = argument as ParameterExpression;
					if (parameterExpression != null)
					{
						columns.AddRange(GetAllPropertiesForSelect(typeof(TEntity), alias, null, connection));
						continue;
					}

					var memberExpression = argument as MemberExpression;
					if (memberExpression == null)
					{
						throw new NotSupportedException(String.Format("{0} expression isn't supported", argument));
					}

					columns.AddRange(GetPropertyForSelect(memberExpression, result.RelatedProperties, connection));
				}
				// Distinct removes columns added more than once, such as key columns pulled in by
				// several members of the same related entity.
				result.Query = FormatColumnsForSelect(columns.Distinct(new SqlColumnEqualityComparer()));
				return result;
			}

			throw new NotSupportedException(String.Format("{0} expression isn't supported", propertiesExpression));
		}

		private static string GenerateFromStatement<TEntity>(IEnumerable<RelatedProperty> collection, SqlConnection connection, string defaultAlias, bool nolock = true)
		{
			// An empty alias or a disabled hint only leaves extra spaces in the text.
			return String.Format("{0} {1} {2} {3}", 
				SqlEntityHelper.GetEntityTableName<TEntity>(), defaultAlias, nolock ? "WITH(NOLOCK)" : "", GenerateJoinStatement<TEntity>(collection, defaultAlias, connection));
		}

		/// <summary>
		/// Each related item is LEFT JOINed to its parent's alias, and then its own nested
		/// relations are joined against the item's alias. Recursion stops at null or empty
		/// collections.
		/// </summary>
		private static string GenerateJoinStatement<TEntity>(IEnumerable<RelatedProperty> collection, string alias, SqlConnection connection)
		{
			var result = "";
			if (collection != null)
			{
				foreach (var item in collection)
				{
					result += String.Format(" LEFT JOIN {0} {1} WITH(NOLOCK) ON {2} ",
						SqlEntityHelper.GetEntityTableName(item.PropertyType), item.Alias,
						GenerateJoin<TEntity>(alias, item.Alias, item.PropertyName, item.PropertyType, connection));
					// Reflection is needed because the related type is known only at run time. The
					// lookup relies on this method's exact name and its private static binding,
					// and renaming it makes GetMethod return null.
					result += (string)typeof(SqlQueryBuilder).GetMethod("GenerateJoinStatement", BindingFlags.NonPublic | BindingFlags.Static)
						.MakeGenericMethod(item.PropertyType).Invoke(null, new object[] { item.RelatedProperties, item.Alias, connection });
				}
			}
			return result;
		}

		private static string GenerateJoin<T>(string alias, string relatedAlias, string propertyName, Type relatedPropertyType, SqlConnection connection)
		{
			// One equality per primary-key column of the related type, all joined with AND.
			var primaryKeys = SchemaBuilder.Current.GetColumns(relatedPropertyType, connection).Where(p => p.IsPrimaryKey);
			return String.Join(" AND ", primaryKeys.Select(p => String.Format("{0}.{1} = {2}.{3}",
				alias, GetColumnForJoin<T>(propertyName, p.EffectiveName), relatedAlias, p.SqlColumnName)).ToArray());
		}

		private static string GetColumnForJoin<T>(string propertName, string defualtPostfix)
		{
			// Falls back to the property name with the key name appended, as in Customer + Id
			// giving CustomerId, when there is no mapped column.
			var result = SqlEntityHelper.GetRelatedPropertyColumnName<T>(propertName);
			if (String.IsNullOrEmpty(result))
			{
				result = propertName + defualtPostfix;
			}
			return result;
		}

		private static string FormatColumnsForSelect(IEnumerable<SqlColumn> columns)
		{
			// Each column is written as its qualified SQL expression followed by its EffectiveName
			// in brackets as the result column alias.
			return String.Join(", ", columns.Select(p => String.Format("{0} [{1}]", p.SqlColumnName, p.EffectiveName)).ToArray());
		}
	}
}
