/*
 * Turns a byte count into text by formatting it with FileSizeFormatProvider and the custom "fs"
 * format.
 */
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.SystemFacade.Common;

namespace Lannorex.ContentManagementFramework.SystemFacade.Extensions
{
    [ComVisible(false)]
    public static class FileSizeExtension
    {
        [ComVisible(false)]
        public static string ToFileSize(this long fileSize)
        {
            return string.Format(new FileSizeFormatProvider(), "{0:fs}", fileSize);
        }
    }
}
