using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.SystemFacade.Globalization;

namespace Lannorex.ContentManagementFramework.Administration.Attributes
{
	/// <summary>
	/// Атрибут для глобализации свойств ContentType
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	[ComVisible(false)]
	public class GlobalizedDisplayAttribute : DisplayNameAttribute
	{
		/// <summary>
		/// Глобализированное название свойства, если в файле локализации не 
		/// найденое этот идентификатор тогда вернеться тот же идентфикатор.
		/// </summary>
		[ComVisible(false)]
		public override string DisplayName
		{
			[ComVisible(false)] 
			get
			{
				// The lookup runs on every read of DisplayName, so the label follows the UI
				// culture of the current request rather than the culture in force when the
				// attribute was built.
				return			GlobalizationFacade.Current
								   .WithDomain(_domain, System.Globalization.CultureInfo.CurrentUICulture)
								   .GetText(_name);
			}
		}

		/// <summary>
		/// Message identifier in the localization catalog; when it is not found there, the
		/// identifier itself is shown.
		/// </summary>
		private readonly string _name;

		/// <summary>
		/// Section of the localization catalog that the identifier is looked up in.
		/// </summary>
		private readonly string _domain;

		/// <summary>
		/// Создаёт атрибут
		/// </summary>
		/// <param name="name">Идентификатор</param>
		/// <param name="domain">Раздел каталога локализации</param>
		public GlobalizedDisplayAttribute(string name, string domain)
		{
			_name = name;
			_domain = domain;
		}

	}

	/// <summary>
	/// Атрибут для глоализации атрибута регулярного выражения
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	[ComVisible(false)]
	public class GlobalizedRegularExpAttribute : RegularExpressionAttribute
	{
		/// <param name="pattern">Регулярное выражение</param>
		/// <param name="name">Идентификатор</param>
		/// <param name="domain">Раздел каталога локализации</param>
		public GlobalizedRegularExpAttribute(string pattern, string name, string domain)
			: base(pattern)
		{
			// The message is resolved once, in the constructor, using the UI culture current at
			// that moment; later requests in another culture keep this text.
			ErrorMessage = GlobalizationFacade.Current
											.WithDomain(domain, System.Globalization.CultureInfo.CurrentUICulture)
											.GetText(name);
		}
	}

	/// <summary>
	/// Атрибут для глоализации атрибута требующего обязательного заполнения
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	[ComVisible(false)]
	public class GlobalizedRequiredAttribute : RequiredAttribute
	{
		/// <param name="name">Идентификатор</param>
		/// <param name="domain">Раздел каталога локализации</param>
		public GlobalizedRequiredAttribute(string name, string domain)
		{
			// As with the regular expression attribute, the text is fixed at construction under
			// the UI culture of that moment.
			ErrorMessage = GlobalizationFacade.Current
											.WithDomain(domain, System.Globalization.CultureInfo.CurrentUICulture)
											.GetText(name);
		}

	}

}
