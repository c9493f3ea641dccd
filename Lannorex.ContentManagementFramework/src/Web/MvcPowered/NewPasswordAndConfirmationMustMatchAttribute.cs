namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.Mvc;

	/// <summary>
	/// Атрибут проверки соотвевствия свойств: новый пароль и его подтверждение должны совпадать для смены пароля
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class NewPasswordAndConfirmationMustMatchAttribute : PropertiesMustMatchAttribute
	{
		/// <summary>
		/// Текущий пароль
		/// </summary>
		public string CurrentPasswordProperty { get; protected set; }

		/// <summary>
		/// Создает объект атрибута проверки соотвевствия свойств: новый пароль и его подтверждение должны совпадать для смены пароля
		/// </summary>
		/// <param name="originalProperty">Свойство: оригинальное значение</param>
		/// <param name="confirmProperty">Свойство: подтвержденное значение</param>
		/// <param name="currentPasswordProperty">Текущий пароль</param>
		public NewPasswordAndConfirmationMustMatchAttribute(string originalProperty, string confirmProperty, string currentPasswordProperty)
			: base(originalProperty, confirmProperty)
		{
			this.CurrentPasswordProperty = currentPasswordProperty;
		}

		/// <summary>
		/// Проверить состояние объекта на валидность
		/// </summary>
		/// <param name="value">Проверяемый объек</param>
		/// <returns>true - валидно; false - иначе</returns>
		public override bool IsValid(object value)
		{
			var properties = TypeDescriptor.GetProperties(value);
			// A configured current-password property name that does not exist throws a
			// NullReferenceException from Find.
			object currentPasswordValue = !string.IsNullOrEmpty(this.CurrentPasswordProperty) ? properties.Find(this.CurrentPasswordProperty, true).GetValue(value) : null;
			object originalPropertyValue = properties.Find(this.OriginalProperty, true).GetValue(value);

			// Without a current password, only matching is checked, so an empty new password and
			// an empty confirmation pass.
			if (currentPasswordValue == null)
			{
				return base.IsValid(value);
			}

			// When a current password is supplied, the new password must also be non-empty and
			// match its confirmation.
			return originalPropertyValue != null
					&& !string.IsNullOrEmpty(originalPropertyValue.ToString())
					&& base.IsValid(value);
		}
	}
}
