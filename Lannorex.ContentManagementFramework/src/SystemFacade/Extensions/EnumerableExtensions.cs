using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.SystemFacade.Extensions
{
    /// <summary>
    /// Класс с методами-расширениями для типа <see cref="IEnumerable{T}"/>.
    /// </summary>
    [ComVisible(false)]
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Преобразует коллекцию строк в обычную строку с разделением через ','.
        /// </summary>
        /// <param name="source">Исходная коллекция.</param>
        /// <returns>Строка разделенная ','.</returns>
        [ComVisible(false)]
        public static string ToPlainString(this IEnumerable<string> source)
        {
            // No space after the comma, e.g. {"a", "b"} gives "a,b".
            return ToPlainString(source, ",");
        }

        /// <summary>
        /// Преобразует коллекцию строк в обычную строку с разделением через разделитель.
        /// </summary>
        /// <param name="source">Исходная коллекция.</param>
        /// <param name="separator">Разделитель.</param>
        /// <returns>Строка разделенная разделителем.</returns>
        [ComVisible(false)]
        public static string ToPlainString(this IEnumerable<string> source, string separator)
        {
            Guard.ArgumentNotNull(source, "source");

            // Aggregate has no seed, so an empty collection throws InvalidOperationException and a
            // single item comes back unchanged. A null item is written as empty text by
            // string.Format.
            return source
                .Aggregate((working, next) => string.Format(
                    "{0}{1}{2}", working, separator, next));
        }
    }
}
