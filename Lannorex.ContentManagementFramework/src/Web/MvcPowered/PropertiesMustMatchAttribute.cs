/*
 * Class-level validation attribute that reads two named properties of the validated object through
 * TypeDescriptor and passes only when their values are equal. The error text names both
 * properties, not the member being validated.
 */
namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;

	/// <summary>
	/// Model-level check that two properties hold equal values, such as a password and its
	/// confirmation.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class PropertiesMustMatchAttribute : ValidationAttribute
	{
		public PropertiesMustMatchAttribute(string originalProperty, string confirmProperty)
			: base("'{0}' and '{1}' do not match.")
		{
			OriginalProperty = originalProperty;
			ConfirmProperty = confirmProperty;
		}

		public string OriginalProperty { get; private set; }

		public string ConfirmProperty { get; private set; }

		public override string FormatErrorMessage(string name)
		{
			// The name argument is ignored, and {0} and {1} take the two property names, so the
			// message reads the same wherever the attribute is applied.
			return string.Format(ErrorMessageString, OriginalProperty, ConfirmProperty);
		}

		public override bool IsValid(object value)
		{
			var properties = TypeDescriptor.GetProperties(value);
			var originalValue = properties.Find(OriginalProperty, true).GetValue(value);
			var confirmValue = properties.Find(ConfirmProperty, true).GetValue(value);
			// object.Equals makes two nulls match and compares boxed values by value, so 5 and 5
			// pass.
			return Equals(originalValue, confirmValue);
		}
	}
}
