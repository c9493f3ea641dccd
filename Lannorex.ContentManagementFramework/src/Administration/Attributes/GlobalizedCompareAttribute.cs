namespace Lannorex.ContentManagementFramework.Administration.Attributes
{
	using System;
	using System.Globalization;
	using System.Web.Mvc;

	using Lannorex.ContentManagementFramework.SystemFacade.Globalization;

	/// <summary>
	/// Атрибут глобализованного сравнения
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class GlobalizedCompareAttribute : CompareAttribute
	{
		/// <summary>
		/// Создает объекта атрибут глобализованного сравнения
		/// </summary>
		/// <param name="otherProperty">Другое свойство</param>
		/// <param name="name">Имя</param>
		/// <param name="domain">Домен</param>
		public GlobalizedCompareAttribute(string otherProperty, string name, string domain)
			: base(otherProperty)
		{
			// The message is resolved once per attribute instance, using the UI culture current at
			// that time, and is not refreshed per request.
			this.ErrorMessage = GlobalizationFacade.Current.WithDomain(domain, CultureInfo.CurrentUICulture).GetText(name);
		}
	}
}
