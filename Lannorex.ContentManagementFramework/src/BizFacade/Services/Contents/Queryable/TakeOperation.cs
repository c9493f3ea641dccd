using System;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор  Take
	/// </summary>
	[CmsQueryableOperation]
	public class TakeOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "Take"; }
		}
		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// Receives the count argument of Take(source, n), for example 10 for a page size of
			// ten.
			get { return (b, e) => b.SetTake(e); }
		}
	}
}
