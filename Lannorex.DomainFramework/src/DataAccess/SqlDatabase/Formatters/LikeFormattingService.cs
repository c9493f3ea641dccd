namespace Lannorex.DomainFramework.DataAccess.SqlDatabase.Formatters
{
	using System;
	using System.Linq.Expressions;
	using System.Text.RegularExpressions;
	using System.Reflection;

	using Lannorex.DomainFramework.Domain;

	/// <summary>
	/// Осуществляет экранирование последовательностей like.
	/// </summary>
	internal class LikeFormattingService : IFormattingService
	{
		#region Static Class Members

		/// <summary>
		/// Единственный экземпляр сервиса.
		/// </summary>
		private static LikeFormattingService _instance;

		/// <summary>
		/// Единственный экземпляр сервиса.
		/// </summary>
		public static LikeFormattingService Instance
		{
			// Returns the same instance after the first creation. The lock is taken only while
			// _instance is still null.
			get
			{
				if (_instance != null)
				{
					return _instance;
				}

				lock (_lock)
				{
					// The field is not checked again inside the lock.
					return _instance = new LikeFormattingService();
				}
			}
		}

		/// <summary>
		/// Объект.
		/// </summary>
		private static object _lock = new object();

		#endregion

		#region IFormattingService Members

		/// <summary>
		/// Форматирует объект.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Отформатированный объект.</returns>
		public object FormatObject(object obj, ExpressionType? parentExpressionType)
		{
			// Only strings are accepted. A number or a null reaching a LIKE argument throws an
			// error.
			if (!(obj is string))
			{
				throw new ArgumentOutOfRangeException("obj");
			}

			// Prefixes \, % and _ with a backslash, for example "5%_a" becomes "5\%\_a". The SQL
			// template must declare ESCAPE '\' for this to take effect.
			return Regex.Replace((string)obj, @"([\\%_])", @"\$1");
		}

		/// <summary>
		/// Создает <see cref="Expression"/>.
		/// </summary>
		/// <param name="expression">Выражение доступа к заначению.</param>
		/// <returns>Результат создания <see cref="Expression"/>.</returns>
		public Expression CreateFormatDelegate(Expression expression, ExpressionType? parentExpressionType)
		{
			// Uses the static Regex.Replace(input, pattern, replacement) overload, with the same
			// pattern as FormatObject.
			var regexReplaceMethodInfo = typeof(Regex).GetMethod("Replace", new[] { typeof(string), typeof(string), typeof(string) });

			// A non-string value fails the cast when the delegate is called, not when it is built.
			UnaryExpression value = Expression.Convert(expression, typeof(string));

			// The escaping is built into the getter, so captured LIKE values are escaped when the
			// parameter is read.
			return Expression.Call(regexReplaceMethodInfo, value,
								   Expression.Constant(@"([\\%_])"), Expression.Constant(@"\$1"));

		}

		#endregion
	}
}
