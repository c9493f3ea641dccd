namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	using System;
	using System.ComponentModel.DataAnnotations;
	using System.Globalization;
	using System.Text.RegularExpressions;

	using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;

	/// <summary>
	/// Атрибут проверки сложности пароля
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class StrongPasswordAttribute : ValidationAttribute
	{
		public StrongPasswordAttribute()
		{
			this.ErrorMessage = "Passwords should be at least 7 characters, comprised of a mix of upper and lower case characters, numbers and special characters.";
		}

		/// <summary>
		/// Регулярное выражение проверки сложности пароля
		/// </summary>
		public string PasswordRegex
		{
			get
			{
				// A new membership service is created on each read, so the pattern reflects its
				// current configuration.
				var service = new CmsMembershipService();
				return service.PasswordRegex;
			}
		}

		/// <summary>
		/// Проверить состояние объекта на валидность
		/// </summary>
		/// <param name="value">Проверяемый объек</param>
		/// <returns>true - валидно; false - иначе</returns>
		public override bool IsValid(object value)
		{
			bool result = false;
			string val = Convert.ToString(value, CultureInfo.InvariantCulture);
			// Empty or null values pass. Requiring a value is left to a separate Required
			// attribute.
			if (string.IsNullOrEmpty(val))
			{
				result = true;
			}
			else
			{
				// The regex is compiled on every validation. An invalid pattern from the service
				// throws here.
				Regex checkPswdRegex = new Regex(this.PasswordRegex);
				Match m = checkPswdRegex.Match(val);
				result = m.Success;
			}

			return result;
		}
	}
}
