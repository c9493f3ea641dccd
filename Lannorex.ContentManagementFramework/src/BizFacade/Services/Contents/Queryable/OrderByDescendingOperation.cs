using System;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор  OrderByDescending
	/// </summary>
	[CmsQueryableOperation]
	public class OrderByDescendingOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "OrderByDescending"; }
		}

		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// True means descending order; otherwise it is handled the same as OrderBy.
			get { return (b, e) => b.SetOrder(e, true); }
		}
	}
}
