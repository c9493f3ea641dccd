namespace Lannorex.DomainFramework.DataAccess.SqlDatabase.Formatters
{
	using System.Linq.Expressions;

	using Lannorex.DomainFramework.Domain;

	/// <summary>
	/// Осуществляет форматирование boolean-свойств.
	/// </summary>
	internal class BooleanMemberExpressionFormattingService : IFormattingService
	{
		#region IFormattingService Members

		/// <summary>
		/// Форматирует объект.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Отформатированный объект.</returns>
		public object FormatObject(object obj, ExpressionType? parentExpressionType)
		{
			// Inside = or != the column is already being compared, and as a method call argument
			// a value is required, so in both cases it stays bare.
			bool isEquals =
				(parentExpressionType == ExpressionType.Equal || parentExpressionType == ExpressionType.NotEqual
					|| parentExpressionType == ExpressionType.Call);

			// Elsewhere a bit column must become a predicate. For example, [t].[IsActive] becomes
			// "([t].[IsActive] = 1)".
			return isEquals
				? obj
				: string.Format("({0} = 1)", obj);
		}

		/// <summary>
		/// Создает <see cref="Expression"/>.
		/// </summary>
		/// <param name="expression">Выражение доступа к заначению.</param>
		/// <returns>Результат создания <see cref="Expression"/>.</returns>
		public Expression CreateFormatDelegate(Expression expression, ExpressionType? parentExpressionType)
		{
			// Runtime parameter values are not changed by this formatter.
			return expression;
		}

		#endregion
	}
}
