using System;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор  Where
	/// </summary>
	[CmsQueryableOperation]
	public class WhereOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "Where"; }
		}

		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// Receives the predicate lambda taken from argument 1 by the base Converter.
			get { return (b, e) => b.SetWhere(e); }
		}
	}
}
