using System;
using System.Linq;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор COUNT.
	/// </summary>
	[CmsQueryableOperation]
	public class CountOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Признак того, что выполнив такое действие, мы не получим результат работы запроса:
		/// например, Count получает кол-во строк, но список строк не получим
		/// </summary>
		public override bool IsNonQuery
		{
			// Count returns a number rather than entities, so the caller should expect a scalar
			// result.
			get { return true; }
		}

		/// <summary>
		/// Конвертор выражения: ничего не делаем
		/// </summary>
		public override Func<MethodCallExpression, Expression> Converter
		{
			// Count has no operand worth passing on; BuidAction ignores the expression, so null is
			// fine here.
			get { return p => null; }
		}

		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "Count"; }
		}
		
		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// Only switches the builder into count mode; the expression argument is unused.
			get { return (b, e) => b.SelectCount(true); }
		}
	}
}
