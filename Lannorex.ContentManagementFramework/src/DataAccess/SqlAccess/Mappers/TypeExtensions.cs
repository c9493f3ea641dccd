using System;
using System.Collections;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
	/// <summary>
	/// How the deep mapper treats a property type: a collection of child entities, or a value
	/// read from one column.
	/// </summary>
	internal static class TypeExtensions
	{
		/// <summary>
		/// A generic collection (its first type argument is the item type); strings are not.
		/// </summary>
		public static bool IsEnumerable(this Type type)
		{
			return type != typeof(string) && type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type);
		}

		/// <summary>
		/// A primitive, enum, string, decimal, date, time span or Guid, or a nullable of one.
		/// </summary>
		public static bool IsSimpleType(this Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			return target.IsPrimitive || target.IsEnum || target == typeof(string) || target == typeof(decimal)
				|| target == typeof(DateTime) || target == typeof(DateTimeOffset) || target == typeof(TimeSpan)
				|| target == typeof(Guid);
		}
	}
}
