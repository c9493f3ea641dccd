using System;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// Базовый класс, содержащий общие для некоторых выражений данные.
	/// </summary>
	public abstract class BaseArgumentOperation: ISupportedQueryableOperation
	{
		/// <summary>
		/// Признак того, что выполнив такое действие, мы не получим результат работы запроса:
		/// например, Count получает кол-во строк, но список строк не получим
		/// </summary>
		public virtual bool IsNonQuery
		{
			// False by default: most operations still yield rows. Only aggregates such as Count
			// override this.
			get { return false; }
		}

		/// <summary>
		/// Конвертор выражения: от запроса типа Where(p0, p1) отделить p1
		/// </summary>
		public virtual Func<MethodCallExpression, Expression> Converter
		{
			// For a call like Where(source, predicate), argument 0 is the source query and
			// argument 1 the operand passed to BuidAction.
			get { return p => p.Arguments[1]; }
		}

		/// <summary>
		/// Наименование метода из Linq.Queryable
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// метод строки запроса, отвечающий за выполняемое действие
		/// </summary>
		public abstract Action<CmsContentQueryBuilder, Expression> BuidAction { get; }
	}
}
