namespace Lannorex.DomainFramework.DataAccess.SqlDatabase.Formatters
{
	using System.Linq.Expressions;

	using Lannorex.DomainFramework.Domain;

	/// <summary>
	/// Осуществляет форматирование boolean-выражений.
	/// </summary>
	internal class BooleanExpressionFormattingService : IFormattingService
	{
		#region IFormattingService Members

		/// <summary>
		/// Форматирует объект.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Отформатированный объект.</returns>
		public object FormatObject(object obj, ExpressionType? parentExpressionType)
		{
			// Under a comparison or method call a predicate must become a value. A NULL outcome
			// maps to NULL rather than 0.
			bool addCaseWhenThen =
				(parentExpressionType == ExpressionType.Call || parentExpressionType == ExpressionType.Equal
				|| parentExpressionType == ExpressionType.NotEqual);
				
			// The fragment is repeated inside NOT, so it appears twice in the SQL.
			return addCaseWhenThen ?
					string.Format("(CASE WHEN {0} THEN 1 WHEN NOT ({0}) THEN 0 ELSE NULL END)", obj) :
					obj;
		}

		/// <summary>
		/// Создает <see cref="Expression"/>.
		/// </summary>
		/// <param name="expression">Выражение доступа к заначению.</param>
		/// <returns>Результат создания <see cref="Expression"/>.</returns>
		public Expression CreateFormatDelegate(Expression expression, ExpressionType? parentExpressionType)
		{
			// Runtime parameter values are passed through unchanged.
			return expression;
		}

		#endregion
	}
}
