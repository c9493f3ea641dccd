/*
 * Reflection helpers: one recognizes Nullable<T> types, the other returns the value type of a
 * property or field.
 */
using System;
using System.Reflection;

namespace Lannorex.DomainFramework.Common
{
    /// <summary>
    /// Расширения для типов и членов типов.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Тип - Nullable&lt;T&gt;.
        /// </summary>
        public static bool IsNullable(this Type type)
        {
            // A null type returns false instead of throwing; typeof(int?) gives true, typeof(int)
            // gives false.
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        /// <summary>
        /// Тип значения свойства или поля.
        /// </summary>
        public static Type GetMemberType(this MemberInfo member)
        {
            var property = member as PropertyInfo;
            if (property != null)
            {
                return property.PropertyType;
            }
            var field = member as FieldInfo;
            if (field != null)
            {
                return field.FieldType;
            }
            // Any other member kind, such as a method, event or constructor, ends here with
            // NotSupportedException.
            throw new NotSupportedException(string.Format("Member {0} is neither a property nor a field", member.Name));
        }
    }
}
