using System;
using System.Globalization;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
	/// <summary>
	/// Turns the text a mapper reads from a column (the value's ToString in the current culture)
	/// back into the type of the property it fills.
	/// </summary>
	internal static class Converter
	{
		/// <summary>
		/// Null gives null (or the default of a non-nullable value type); text is parsed into the
		/// target type, enums by name or number; other values are converted.
		/// </summary>
		public static object ChangeType(object value, Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null)
			{
				return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
			}
			if (target.IsInstanceOfType(value))
			{
				return value;
			}
			var text = value as string;
			if (text == null)
			{
				return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
			}
			if (target.IsEnum)
			{
				return Enum.Parse(target, text, true);
			}
			if (target == typeof(Guid))
			{
				return Guid.Parse(text);
			}
			if (target == typeof(TimeSpan))
			{
				return TimeSpan.Parse(text, CultureInfo.CurrentCulture);
			}
			if (target == typeof(bool) && (text == "0" || text == "1"))
			{
				return text == "1";
			}
			return System.Convert.ChangeType(text, target, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Converts a value of the source type into the target type.
		/// </summary>
		public static object ChangeType(object value, Type sourceType, Type type)
		{
			return ChangeType(value, type);
		}

		/// <summary>
		/// The value as text, null staying null.
		/// </summary>
		public static string ObjectToString(object value)
		{
			return value == null ? null : System.Convert.ToString(value, CultureInfo.CurrentCulture);
		}
	}
}
