using System;
using System.Linq;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор расширения выборки данными CMS через Join
	/// </summary>
	[CmsQueryableOperation]
	public class JoinWithOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			// As with JoinContent, it gets the complete method call, since the converter returns
			// it unchanged.
			get { return (b, e) => b.SetJoinWith(e); }
		}

		/// <summary>
		/// Конвертор выражения
		/// </summary>
		public override Func<MethodCallExpression, Expression> Converter
		{
			get { return p => p; }
		}

		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "JoinWith"; }
		}
	}
}
