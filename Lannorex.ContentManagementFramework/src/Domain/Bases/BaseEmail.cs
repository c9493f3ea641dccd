using System.Collections.Generic;
using Lannorex.ContentManagementFramework.SystemFacade;

namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	/// <summary>
	/// Базовый класс письма.
	/// </summary>
	/// <typeparam name="T">Тип объекта, передаваемого моделью.</typeparam>
	public abstract class BaseEmail<T> where T : class, new()
	{
		/// <summary>
		/// Получатели.
		/// </summary>
		public virtual IEnumerable<string> To { get; set; }

		/// <summary>
		/// Отправитель.
		/// </summary>
		public virtual string From { get; set; }

		/// <summary>
		/// Скрытая копия.
		/// </summary>
		public virtual string Bcc { get; set; }

		/// <summary>
		/// Тема письма.
		/// </summary>
		public virtual string Subject { get; set; }

		/// <summary>
		/// Тело письма.
		/// </summary>
		public virtual string Body { get; set; }

		/// <summary>
		/// Модель письма.
		/// </summary>
		public virtual T Model { get; set; }

		/// <summary>
		/// Url шаблона письма.
		/// </summary>
		public virtual string TemplateUrl { get; set; }

		/// <summary>
		/// Словарь заменяемых свойств.
		/// </summary>
		public virtual Dictionary<string, string> ReplacementProperties { get; protected set; }

		/// <summary>
		/// Метод, реализующий заполнение выше указанных полей.
		/// </summary>
		public abstract void Prepare();
	}
}
