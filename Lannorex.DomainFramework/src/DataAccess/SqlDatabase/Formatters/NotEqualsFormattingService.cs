namespace Lannorex.DomainFramework.DataAccess.SqlDatabase.Formatters
{
	using System.Text.RegularExpressions;
	using System.Linq.Expressions;

	using Lannorex.DomainFramework.Domain;
	
	/// <summary>
	/// Обрабатывает выражения с присутствием оператора неравенства.
	/// </summary>
	internal class NotEqualsFormattingService : IFormattingService
	{
		#region IFormattingService Members

		/// <summary>
		/// Форматирует объект.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Отформатированный объект.</returns>
		public object FormatObject(object obj, ExpressionType? parentExpressionType)
		{
			// Если объект не является строкой, то его не трогаем.
			object expression = obj;

			// Изменяем значение если это строка. Если будут возникать проблемы с точностью обнаружения,
			// можно указывать данный форматер после форматера констант.
			if (expression is string)
			{
				// Делаем то что нам необходимо, то есть изменяем правую сторону выражения при наличии в ней
				// значения NULL.
				expression = Regex.Replace((string)expression, @"!=\s*(?:[(]\s*NULL\s*[)]|NULL)", "IS NOT NULL");
			}
			// This rewrite must run before EqualsFormattingService on the same text. Otherwise "!=
			// NULL" would first become "!IS NULL".
			return expression;
		}

		/// <summary>
		/// Создает <see cref="Expression"/>.
		/// </summary>
		/// <param name="expression">Выражение доступа к заначению.</param>
		/// <returns>Результат создания <see cref="Expression"/>.</returns>
		public Expression CreateFormatDelegate(Expression expression, ExpressionType? parentExpressionType)
		{
			// Parameter values pass through this formatter unchanged.
			return expression;
		}

		#endregion
	}
}
