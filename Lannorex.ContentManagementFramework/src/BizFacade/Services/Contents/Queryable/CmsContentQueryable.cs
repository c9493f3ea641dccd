/*
 * Runs LINQ queries over the contents of one content type as a single SQL statement. Each call
 * such as Where or OrderBy goes through CreateQuery, which wraps the longer expression in a new
 * instance with the same type id and revision flag. Nothing reaches the database until
 * GetEnumerator or Execute calls Run. Run walks the call chain back to the root constant and adds
 * the site and revision conditions first. Each registered operation then writes its part into a
 * CmsContentQueryBuilder, and Run either reads all rows into a list or returns a count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Contents;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// The contents of one content type as a query: the operations marked with
	/// CmsQueryableOperationAttribute (Where, OrderBy, Skip, Take, Count, joins ...) are turned
	/// into one T-SQL query over the type's view, run when the query is enumerated or counted.
	/// Only contents of the context site that are not deleted are seen; without all revisions only
	/// the current revision of each content (the latest one in the administration, the latest
	/// completed one elsewhere).
	/// </summary>
	public class CmsContentQueryable : IOrderedQueryable<GenericCmsEntity>, IQueryProvider
	{
		/// <summary>
		/// Built on first use by scanning this assembly once for marked, non-abstract operations,
		/// keyed by Name; two operations with the same Name make ToDictionary throw. Overloads that
		/// share a method name, such as both JoinWith methods, reach the same operation.
		/// </summary>
		private static readonly Lazy<Dictionary<string, ISupportedQueryableOperation>> _operations =
			new Lazy<Dictionary<string, ISupportedQueryableOperation>>(() =>
				typeof(CmsContentQueryable).Assembly.GetTypes()
					.Where(p => !p.IsAbstract && typeof(ISupportedQueryableOperation).IsAssignableFrom(p)
							 && p.IsDefined(typeof(CmsQueryableOperationAttribute), false))
					.Select(p => (ISupportedQueryableOperation)Activator.CreateInstance(p))
					.ToDictionary(p => p.Name));

		private readonly int _typeId;
		private readonly bool _isAllRevisions;
		private readonly Expression _expression;

		public CmsContentQueryable(int typeId, bool isAllRevisions)
		{
			_typeId = typeId;
			_isAllRevisions = isAllRevisions;
			// Every chain starts at this constant, where Run's walk through Arguments[0] stops.
			_expression = Expression.Constant(this);
		}

		private CmsContentQueryable(CmsContentQueryable source, Expression expression)
		{
			_typeId = source._typeId;
			_isAllRevisions = source._isAllRevisions;
			_expression = expression;
		}

		public Type ElementType
		{
			get { return typeof(GenericCmsEntity); }
		}

		public Expression Expression
		{
			get { return _expression; }
		}

		public IQueryProvider Provider
		{
			get { return this; }
		}

		public IEnumerator<GenericCmsEntity> GetEnumerator()
		{
			return ((IEnumerable<GenericCmsEntity>)Run(_expression)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IQueryable CreateQuery(Expression expression)
		{
			return CreateQuery<GenericCmsEntity>(expression);
		}

		public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
		{
			// Projections to any other element type, such as a Select to a string, are refused
			// here, before the query is run.
			if (typeof(TElement) != typeof(GenericCmsEntity))
			{
				throw new NotSupportedException("A content query yields GenericCmsEntity rows only.");
			}
			return (IQueryable<TElement>)new CmsContentQueryable(this, expression);
		}

		public object Execute(Expression expression)
		{
			return Run(expression);
		}

		public TResult Execute<TResult>(Expression expression)
		{
			// Run gives an int when the builder is marked as a count and a List of
			// GenericCmsEntity otherwise, so TResult must fit the one produced.
			return (TResult)Run(expression);
		}

		/// <summary>
		/// Builds the query from the chain of calls, innermost first, and runs it: a list of rows,
		/// or the count for Count.
		/// </summary>
		private object Run(Expression expression)
		{
			// The outermost call is pushed first and enumerating the stack yields the innermost
			// first, so for q.Where(a).Skip(5).Take(10) the builder sees Where, Skip and Take in
			// written order.
			var calls = new Stack<MethodCallExpression>();
			var current = expression as MethodCallExpression;
			while (current != null)
			{
				calls.Push(current);
				current = current.Arguments[0] as MethodCallExpression;
			}

			var builder = new CmsContentQueryBuilder(
				DependencyServiceLocator.Current.GetInstance<IContentSchemeBuilder>().GetDataEntityName(_typeId));
			// The scope conditions go in before any operation, so every query is limited to the
			// context site and, unless all revisions were asked for, to current revisions.
			AddScope(builder);
			foreach (var call in calls)
			{
				ISupportedQueryableOperation operation;
				if (!_operations.Value.TryGetValue(call.Method.Name, out operation))
				{
					throw new NotSupportedException(string.Format("The operation {0} is not supported in a content query.", call.Method.Name));
				}
				operation.BuidAction(builder, operation.Converter(call));
			}

			string sql = builder.Build();
			using (new UnitOfWorkScope<GenericCmsEntity>())
			{
				var unitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<GenericCmsEntity>>().Get(false) as SqlUnitOfWork<GenericCmsEntity>;
				if (unitOfWork == null)
				{
					throw new InvalidOperationException("Contents are read through a SQL unit of work only.");
				}
				using (var command = new SqlCommand(sql, unitOfWork.Connection, unitOfWork.Transaction))
				{
					command.CommandType = CommandType.Text;
					foreach (var parameter in builder.Parameters)
					{
						command.Parameters.Add(parameter);
					}
					if (builder.IsCount)
					{
						return Convert.ToInt32(command.ExecuteScalar());
					}
					var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<GenericCmsEntity, int>>();
					// All rows are read into the list before the reader, command and unit of work
					// scope are disposed, so enumerating the result never holds the connection
					// open.
					var result = new List<GenericCmsEntity>();
					using (var reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							result.Add(mapper.MapFrom(sql, reader));
						}
					}
					return result;
				}
			}
		}

		private void AddScope(CmsContentQueryBuilder builder)
		{
			var context = DependencyServiceLocator.Current.GetInstance<ICmsContext>();
			CmsSite site = context.ContextSite;
			// A row is visible when it has no group and no site, or the context site's group with
			// no site or with the context site; for group 3 and site 7, rows (null,null), (3,null)
			// and (3,7) pass, while (3,8) and (4,null) do not.
			builder.AddCondition(string.Format(
				"(t.[SiteGroupId] IS NULL AND t.[SiteId] IS NULL) OR (t.[SiteGroupId] = {0} AND (t.[SiteId] IS NULL OR t.[SiteId] = {1}))",
				builder.AddParameter(site.SiteGroupId), builder.AddParameter(site.Id)));
			// A NULL IsDeleted counts as not deleted.
			builder.AddCondition("COALESCE(t.[IsDeleted], 0) = 0");
			if (!_isAllRevisions)
			{
				// A NULL revision flag counts as 1, so rows that carry no flag pass as current.
				builder.AddCondition(context.IsInAdministrationArea
										 ? "COALESCE(t.[IsLatestRevision], 1) = 1"
										 : "COALESCE(t.[IsLatestCompletedRevision], 1) = 1");
			}
		}
	}
}
