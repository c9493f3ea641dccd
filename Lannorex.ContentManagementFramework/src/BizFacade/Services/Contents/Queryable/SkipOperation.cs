using System;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор  Skip
	/// </summary>
	[CmsQueryableOperation]
	public class SkipOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "Skip"; }
		}

		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// Receives the count argument of Skip(source, n), for example 20 to skip two pages of
			// ten.
			get { return (b, e) => b.SetSkip(e); }
		}
	}
}
