using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.SystemFacade.Extensions
{
    /// <summary>
    /// Класс с методами-расширениями для типа <see cref="Enum"/>.
    /// </summary>
    [ComVisible(false)]
    public static class EnumExtensions
    {
        /// <summary>
        /// Информация о перечислении из <see cref="DescriptionAttribute"/> указанного значения.
        /// </summary>
        /// <param name="value">
        /// Значение перечисления, для которого получается строка с информацией.
        /// </param>
        /// <returns>
        /// Информация о перечислении.
        /// </returns>
        [ComVisible(false)]
        public static string GetDescription(this Enum value)
        {
            // A flags combination or a number with no named member has no field of that name, so
            // no description is found.
            var fieldInfo = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] descriptionAttributes = null;
            if (fieldInfo != null)
            {
                descriptionAttributes = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            }

            // Gives an empty string, never null, when there is no field or no
            // DescriptionAttribute; only the first attribute counts.
            return descriptionAttributes != null && descriptionAttributes.Length > 0
                ? descriptionAttributes[0].Description
                : string.Empty;
        }
    }
}
