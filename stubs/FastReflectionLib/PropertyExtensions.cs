// Stand-in for FastReflectionLib (not served here), written from 002's callers: reads and writes a
// property value through plain reflection.
using System.Reflection;

namespace FastReflectionLib
{
    public static class PropertyExtensions
    {
        /// <summary>
        /// Reads the property's value from the given instance.
        /// </summary>
        public static object FastGetValue(this PropertyInfo propertyInfo, object instance)
        {
            return propertyInfo.GetValue(instance, null);
        }

        /// <summary>
        /// Writes the value into the property of the given instance.
        /// </summary>
        public static void FastSetValue(this PropertyInfo propertyInfo, object instance, object value)
        {
            propertyInfo.SetValue(instance, value, null);
        }
    }
}
