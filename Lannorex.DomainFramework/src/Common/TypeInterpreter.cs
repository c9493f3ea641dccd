using System;

namespace Lannorex.DomainFramework.Common
{
    /// <summary>
    /// Имена типов значений, хранимых строкой, и восстановление значений по ним.
    /// </summary>
    public static class TypeInterpreter
    {
        /// <summary>
        /// Имя типа, по которому Type.GetType находит его: "Полное.Имя, Сборка".
        /// </summary>
        public static string GetTypeName(Type type)
        {
            Guard.ArgumentNotNull(type, "type");
            return string.Format("{0}, {1}", type.FullName, type.Assembly.GetName().Name);
        }

        /// <summary>
        /// Значение типа <paramref name="typeName"/> из строки; для пустой строки - значение
        /// по умолчанию (null для ссылочных типов).
        /// </summary>
        public static object GetValue(string typeName, string value, ConvertToType converter)
        {
            Guard.ArgumentNotNull(converter, "converter");
            // Strings and simple values (numbers, bool, DateTime...) are stored with ToString, not
            // serialized, so they are read back here rather than by the converter.
            var valueType = Type.GetType(typeName);
            if (valueType == typeof(string))
                return value;
            if (valueType != null && !string.IsNullOrEmpty(value) && valueType.IsValueType && !valueType.IsEnum)
                return System.ComponentModel.TypeDescriptor.GetConverter(valueType).ConvertFromString(value);
            var result = converter(typeName, value);
            if (result == null)
            {
                var type = Type.GetType(typeName);
                if (type != null && type.IsValueType)
                {
                    result = Activator.CreateInstance(type);
                }
            }
            return result;
        }
    }
}
