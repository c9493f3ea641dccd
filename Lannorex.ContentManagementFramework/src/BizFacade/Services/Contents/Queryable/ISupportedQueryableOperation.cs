using System;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// A query method (Where, OrderBy, Skip ...) that CmsContentQueryable turns into SQL.
	/// </summary>
	public interface ISupportedQueryableOperation
	{
		/// <summary>
		/// True when the operation yields a value instead of rows (Count).
		/// </summary>
		bool IsNonQuery { get; }

		/// <summary>
		/// Takes the operand out of the method call.
		/// </summary>
		Func<MethodCallExpression, Expression> Converter { get; }

		/// <summary>
		/// Name of the query method.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Puts the operand into the query builder.
		/// </summary>
		Action<CmsContentQueryBuilder, Expression> BuidAction { get; }
	}
}
