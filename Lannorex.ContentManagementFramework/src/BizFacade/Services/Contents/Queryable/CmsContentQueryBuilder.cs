using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Lannorex.ContentManagementFramework.DataAccess;
using Lannorex.ContentManagementFramework.SystemFacade.Contents;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Collects the parts of a query over the view of one content type (filter, order, paging,
	/// joins, columns) and builds its T-SQL; values always go as parameters.
	/// </summary>
	public class CmsContentQueryBuilder
	{
		private readonly string _source;
		private readonly List<string> _where = new List<string>();
		private readonly List<string> _joins = new List<string>();
		private readonly List<string> _joinColumns = new List<string>();
		private readonly List<SqlParameter> _parameters = new List<SqlParameter>();
		private string _order;
		private string[] _select;
		private int? _skip;
		private int? _take;
		private bool _isCount;

		/// <param name="source">The view (or table) the rows come from.</param>
		public CmsContentQueryBuilder(string source)
		{
			_source = source;
		}

		/// <summary>
		/// Values of the query, named @p0, @p1 ...
		/// </summary>
		public IList<SqlParameter> Parameters
		{
			get { return _parameters; }
		}

		/// <summary>
		/// True when the query yields the number of rows instead of the rows.
		/// </summary>
		public bool IsCount
		{
			get { return _isCount; }
		}

		/// <summary>
		/// Adds a condition written in SQL over the alias t of the source.
		/// </summary>
		public void AddCondition(string sqlCondition)
		{
			_where.Add(sqlCondition);
		}

		/// <summary>
		/// Adds a value and gives back its parameter name.
		/// </summary>
		public string AddParameter(object value)
		{
			string name = "@p" + _parameters.Count;
			_parameters.Add(new SqlParameter(name, value ?? DBNull.Value));
			return name;
		}

		public void SetWhere(Expression e)
		{
			_where.Add(Translate(GetLambda(e).Body));
		}

		/// <summary>
		/// A later ordering replaces an earlier one, as in LINQ.
		/// </summary>
		public void SetOrder(Expression e, bool isDescending)
		{
			_order = Column(GetLambda(e).Body) + (isDescending ? " DESC" : " ASC");
		}

		public void SetSkip(Expression e)
		{
			_skip = (int)Evaluate(e);
		}

		public void SetTake(Expression e)
		{
			_take = (int)Evaluate(e);
		}

		public void SelectCount(bool isCount)
		{
			_isCount = isCount;
		}

		/// <summary>
		/// Limits the columns read to the given names.
		/// </summary>
		public void SetSelect(Expression e)
		{
			_select = (string[])Evaluate(e);
		}

		/// <summary>
		/// JoinContent(source, typeId, primaryKey, foreignKey, select): the rows of another
		/// content type whose primaryKey equals the row's foreignKey, with the selected columns.
		/// </summary>
		public void SetJoinContent(Expression e)
		{
			var call = (MethodCallExpression)e;
			int typeId = (int)Evaluate(call.Arguments[1]);
			string table = DependencyServiceLocator.Current.GetInstance<IContentSchemeBuilder>().GetDataEntityName(typeId);
			AddJoin(table, (string)Evaluate(call.Arguments[2]), (string)Evaluate(call.Arguments[3]), ((Func<string[]>)Evaluate(call.Arguments[4]))());
		}

		/// <summary>
		/// JoinWith(source, primaryKey, foreignKey, select, type) or JoinWith&lt;T&gt;(source,
		/// primaryKey selector, foreignKey, columns selector): the stored rows of an entity type.
		/// </summary>
		public void SetJoinWith(Expression e)
		{
			var call = (MethodCallExpression)e;
			if (call.Method.IsGenericMethod)
			{
				Type type = call.Method.GetGenericArguments()[0];
				var columns = StripConvert(GetLambda(call.Arguments[3]).Body);
				var names = columns is NewExpression
								? ((NewExpression)columns).Members.Select(p => p.Name).ToArray()
								: new[] { Column(columns, false) };
				AddJoin(TableName(type), Column(GetLambda(call.Arguments[1]).Body, false), (string)Evaluate(call.Arguments[2]), names);
			}
			else
			{
				AddJoin(TableName((Type)Evaluate(call.Arguments[4])), (string)Evaluate(call.Arguments[1]), (string)Evaluate(call.Arguments[2]), ((Func<string[]>)Evaluate(call.Arguments[3]))());
			}
		}

		/// <summary>
		/// The T-SQL of the query. Paging numbers the rows in the requested order (ROW_NUMBER, as
		/// SQL Server 2008 has no OFFSET).
		/// </summary>
		public string Build()
		{
			var inner = new StringBuilder();
			inner.Append("SELECT t.*");
			foreach (var column in _joinColumns)
			{
				inner.Append(", ").Append(column);
			}
			inner.AppendFormat(", ROW_NUMBER() OVER (ORDER BY {0}) AS [RowNumber] FROM [{1}] t", _order ?? "t.[Id] ASC", _source);
			foreach (var join in _joins)
			{
				inner.Append(' ').Append(join);
			}
			if (_where.Count > 0)
			{
				inner.Append(" WHERE ").Append(string.Join(" AND ", _where.Select(p => "(" + p + ")")));
			}

			string columns = _select == null || _select.Length == 0 ? "q.*" : string.Join(", ", _select.Select(p => "q." + Quote(p.Trim())));
			var sql = new StringBuilder();
			sql.AppendFormat(_isCount ? "SELECT COUNT(*) FROM ({0}) q" : "SELECT {1} FROM ({0}) q", inner, columns);
			var paging = new List<string>();
			if (_skip.HasValue)
			{
				paging.Add("q.[RowNumber] > " + AddParameter(_skip.Value));
			}
			if (_take.HasValue)
			{
				paging.Add("q.[RowNumber] <= " + AddParameter(_skip.GetValueOrDefault() + _take.Value));
			}
			if (paging.Count > 0)
			{
				sql.Append(" WHERE ").Append(string.Join(" AND ", paging));
			}
			if (!_isCount)
			{
				sql.Append(" ORDER BY q.[RowNumber]");
			}
			return sql.ToString();
		}

		private void AddJoin(string table, string primaryKey, string foreignKey, IEnumerable<string> columns)
		{
			string alias = "j" + _joins.Count;
			_joins.Add(string.Format("LEFT JOIN [{0}] {1} ON {1}.{2} = t.{3}", table, alias, Quote(primaryKey), Quote(foreignKey)));
			foreach (var column in columns.Where(p => !string.IsNullOrWhiteSpace(p)))
			{
				_joinColumns.Add(string.Format("{0}.{1} AS {1}", alias, Quote(column.Trim())));
			}
		}

		private static string TableName(Type type)
		{
			return new CmsEntityNameMapper().GetEntityTableName(type);
		}

		private string Translate(Expression e)
		{
			switch (e.NodeType)
			{
				case ExpressionType.AndAlso:
					return Binary((BinaryExpression)e, "AND");
				case ExpressionType.OrElse:
					return Binary((BinaryExpression)e, "OR");
				case ExpressionType.Not:
					return "NOT (" + Translate(((UnaryExpression)e).Operand) + ")";
				case ExpressionType.Equal:
				case ExpressionType.NotEqual:
				case ExpressionType.LessThan:
				case ExpressionType.LessThanOrEqual:
				case ExpressionType.GreaterThan:
				case ExpressionType.GreaterThanOrEqual:
					return Comparison((BinaryExpression)e);
				case ExpressionType.Call:
					var call = (MethodCallExpression)e;
					if (call.Method.Name == "PropertyEquals")
					{
						return Compare("t." + Quote((string)Evaluate(call.Arguments[1])), ExpressionType.Equal, Evaluate(call.Arguments[2]));
					}
					break;
			}
			throw new NotSupportedException(string.Format("The expression {0} is not supported in a content query.", e));
		}

		private string Binary(BinaryExpression e, string op)
		{
			return "(" + Translate(e.Left) + ") " + op + " (" + Translate(e.Right) + ")";
		}

		private string Comparison(BinaryExpression e)
		{
			if (IsColumn(e.Left))
			{
				return Compare(Column(e.Left), e.NodeType, Evaluate(e.Right));
			}
			// The column is on the right: mirror the operator.
			var mirrored = e.NodeType == ExpressionType.LessThan ? ExpressionType.GreaterThan
						 : e.NodeType == ExpressionType.GreaterThan ? ExpressionType.LessThan
						 : e.NodeType == ExpressionType.LessThanOrEqual ? ExpressionType.GreaterThanOrEqual
						 : e.NodeType == ExpressionType.GreaterThanOrEqual ? ExpressionType.LessThanOrEqual
						 : e.NodeType;
			return Compare(Column(e.Right), mirrored, Evaluate(e.Left));
		}

		private string Compare(string column, ExpressionType op, object value)
		{
			if (value == null)
			{
				if (op == ExpressionType.Equal)
					return column + " IS NULL";
				if (op == ExpressionType.NotEqual)
					return column + " IS NOT NULL";
			}
			string sqlOp;
			switch (op)
			{
				case ExpressionType.Equal: sqlOp = "="; break;
				case ExpressionType.NotEqual: sqlOp = "<>"; break;
				case ExpressionType.LessThan: sqlOp = "<"; break;
				case ExpressionType.LessThanOrEqual: sqlOp = "<="; break;
				case ExpressionType.GreaterThan: sqlOp = ">"; break;
				default: sqlOp = ">="; break;
			}
			return column + " " + sqlOp + " " + AddParameter(value);
		}

		private static bool IsColumn(Expression e)
		{
			e = StripConvert(e);
			return (e is MemberExpression && ((MemberExpression)e).Expression is ParameterExpression)
				|| (e is MethodCallExpression && ((MethodCallExpression)e).Method.Name == "get_Item" && ((MethodCallExpression)e).Object is ParameterExpression);
		}

		/// <summary>
		/// p.Name or p["Name"] as the column [Name] of the source (alias t unless told otherwise).
		/// </summary>
		private static string Column(Expression e, bool withAlias = true)
		{
			e = StripConvert(e);
			string name;
			if (e is MemberExpression)
			{
				name = ((MemberExpression)e).Member.Name;
			}
			else if (e is MethodCallExpression && ((MethodCallExpression)e).Method.Name == "get_Item")
			{
				name = (string)Evaluate(((MethodCallExpression)e).Arguments[0]);
			}
			else
			{
				throw new NotSupportedException(string.Format("The expression {0} does not name a column.", e));
			}
			return withAlias ? "t." + Quote(name) : name;
		}

		private static string Quote(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		private static Expression StripConvert(Expression e)
		{
			while (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.ConvertChecked || e.NodeType == ExpressionType.Quote)
			{
				e = ((UnaryExpression)e).Operand;
			}
			return e;
		}

		private static LambdaExpression GetLambda(Expression e)
		{
			return (LambdaExpression)StripConvert(e);
		}

		private static object Evaluate(Expression e)
		{
			e = StripConvert(e);
			var constant = e as ConstantExpression;
			return constant != null
					   ? constant.Value
					   : Expression.Lambda(Expression.Convert(e, typeof(object))).Compile().DynamicInvoke();
		}
	}
}
