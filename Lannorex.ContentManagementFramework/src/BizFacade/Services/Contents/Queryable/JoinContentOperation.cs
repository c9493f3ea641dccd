using System;
using System.Linq;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Оператор расширения выборки данными CMS через Join
	/// </summary>
	[CmsQueryableOperation]
	public class JoinContentOperation : BaseArgumentOperation
	{
		/// <summary>
		/// Метод перестроения запроса
		/// </summary>
		public override Action<CmsContentQueryBuilder, Expression> BuidAction
		{
			get { return (b, e) => b.SetJoinContent(e); }
		}

		/// <summary>
		/// Конвертор выражения
		/// </summary>
		public override Func<MethodCallExpression, Expression> Converter
		{
			// The whole call is passed on, not just argument 1, because the join needs every
			// argument of the call.
			get { return p => p; }
		}

		/// <summary>
		/// Имя метода
		/// </summary>
		public override string Name
		{
			get { return "JoinContent"; }
		}
	}
}
