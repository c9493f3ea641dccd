using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
    /// <summary>
    /// Класс с операциями для динамических объектов
    /// </summary>
    [ComVisible(false)]
    public static class DynamicObjectOperations
    {
        /// <summary>
        /// Конвертирует любой объект в динамически расширяемый
        /// </summary>
        /// <param name="obj">Обычный объект</param>
        /// <returns>Динамически расширяемый объект</returns>
        [ComVisible(false)]
        public static dynamic ToDynamic(this object obj)
        {
            // The ExpandoObject is used through IDictionary so that members can be added by name.
            IDictionary<string, object> eo = new ExpandoObject(); // Implements IDictionary<String, Object>

            if (obj != null)
            {
                // A null object gives an empty result. Getters run once here, so the values are a
                // snapshot.
                foreach (PropertyDescriptor propDescriptor in TypeDescriptor.GetProperties(obj))
                {
                    eo.Add(propDescriptor.Name, propDescriptor.GetValue(obj));
                }
            }

            return eo;
        }

        /// <summary>
        /// Объединяет два динамических объекта
        /// </summary>
        /// <param name="first">Первый объект</param>
        /// <param name="second">Второй объект</param>
        /// <returns>Объединенный динамический объект</returns>
        [ComVisible(false)]
        public static dynamic Combine(dynamic first, dynamic second)
        {
            IDictionary<string, object> eo = new ExpandoObject(); // Implements IDictionary<String, Object>

            if (first != null)
            {
                if (second != null)
                {
                    IDictionary<string, object> firstObject = first as IDictionary<string, object>;
                    // Both arguments must be dictionaries, such as the output of ToDynamic.
                    // Otherwise "as" yields null.
                    IDictionary<string, object> secondObject = second as IDictionary<string, object>;

                    // first comes before second, so a key present in both ends up with second's
                    // value.
                    foreach (var item in firstObject.Concat(secondObject))
                    {
                        eo[item.Key] = item.Value;
                    }
                }
                else
                {
                    // The first object itself is returned, not a copy, so later changes show up in
                    // both. A null first gives an empty object even when second has members.
                    eo = (ExpandoObject)first;
                }
            }

            return eo;
        }
    }
}
