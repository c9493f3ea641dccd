using System;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.SystemFacade.Common
{
    /// <summary>
    /// Генератор имен файлов.
    /// </summary>
    [ComVisible(false)]
    public static class FileNameGenerator
    {
        /// <summary>
        /// Генерация уникального имени файла.
        /// </summary>
        /// <param name="extension">
        /// Расширение для уникального имени файла.
        /// </param>
        /// <returns>
        /// Уникальное имя файла с указанным расширением.
        /// </returns>
        [ComVisible(false)]
        public static string GenerateGuidName(string extension)
        {
            // The extension is appended as given, so it must contain the dot. For example, ".pdf"
            // gives a 36-character GUID followed by ".pdf".
            return string.Format("{0}{1}", Guid.NewGuid().ToString(), extension);
        }
    }
}
