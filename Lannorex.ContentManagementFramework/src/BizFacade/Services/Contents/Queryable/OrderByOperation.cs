using System;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор  OrderBy
	/// </summary>
	[CmsQueryableOperation]
	public class OrderByOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "OrderBy"; }
		}
		
		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// False means ascending order, using the key selector from argument 1.
			get { return (b, e) => b.SetOrder(e, false); }
		}
	}
}
