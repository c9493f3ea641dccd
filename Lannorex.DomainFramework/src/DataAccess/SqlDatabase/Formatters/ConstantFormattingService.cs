namespace Lannorex.DomainFramework.DataAccess.SqlDatabase.Formatters
{
	using System;
	using System.Linq.Expressions;

	using Lannorex.DomainFramework.Domain;

	/// <summary>
	/// Осуществляет форматирование констант.
	/// </summary>
	internal class ConstantFormattingService : IFormattingService
	{
		#region IFormattingService Members

		/// <summary>
		/// Форматирует объект.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Отформатированный объект.</returns>
		public object FormatObject(object obj, ExpressionType? parentExpressionType)
		{
			// Проверяем не является ли объект типом-значением.
			if (obj.GetType().IsValueType)
			{
				// Обрабатываем логическое значение.
				if (obj is bool)
				{
					// For example, true becomes 1 under = or a call, and "1 = 1" elsewhere, which
					// is a standalone predicate.
					int boolValue = (bool)obj ? 1 : 0;
					return (parentExpressionType == ExpressionType.Equal || parentExpressionType == ExpressionType.Call) ? boolValue : (object)string.Format("{0} = 1", boolValue);
				}
				else
					// Если нет, то просто возвращаем его, т. к. всё что задается как тип-значение будет представлено корректно.
					return obj;
			}

			// Если является, то сериализуем и возбращаем в апострафах.
			object serializedObj = obj;
			
			// Проверяем не является ли объект строковым и в случае если является производим экранирование.
			if (serializedObj is string)
			{
				// Quotes are doubled for T-SQL literals, for example O'Neil becomes 'O''Neil'.
				// Other non-value types are quoted through ToString without escaping.
				serializedObj = ((string)serializedObj).Replace("'", "''");
			}
			
			// Возвращаем обработанное значение.
			return string.Format("'{0}'", serializedObj);
		}

		/// <summary>
		/// Создает <see cref="Expression"/>.
		/// </summary>
		/// <returns>Результат создания <see cref="Expression"/>.</returns>
		public Expression CreateFormatDelegate(Expression expression, ExpressionType? parentExpressionType)
		{
			// Constants are inlined, so getter expressions are passed through unchanged.
			return expression;
		}

		#endregion
	}
}
