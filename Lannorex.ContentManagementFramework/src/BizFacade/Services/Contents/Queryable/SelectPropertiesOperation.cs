using System;
using System.Linq;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор, который отбирает только нужные свойства с БД
	/// </summary>
	[CmsQueryableOperation]
	public class SelectPropertiesOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// Uses the base Converter, so it receives argument 1 of the SelectProperties call as
			// the property selector.
			get { return (b, e) => b.SetSelect(e); }
		}

		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "SelectProperties"; }
		}
	}
}
