/*
 * Extension methods that delete the files on disk behind CMS media records. Each LinkedFileName is
 * combined with the mapped asset upload path from the located ICmsContext. The single-item
 * overload hands off to the sequence overload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    [ComVisible(false)]
    public static class FileManager
    {
        [ComVisible(false)]
        public static void Remove(this IEnumerable<CmsMediaFile> mediaFiles)
        {
            // A null or empty sequence returns before the context is resolved.
            if (mediaFiles == null || !mediaFiles.Any())
                return;
            var context = DependencyServiceLocator.Current.GetInstance<ICmsContext>();
            foreach (CmsMediaFile mediaFile in mediaFiles)
            {
                string filePath = Path.Combine(context.MapPath(CmsConfiguration.AssetUploadPath), mediaFile.LinkedFileName);
                if (File.Exists(filePath))
                {
                    // Delete errors are swallowed, so one failing file does not stop the rest of
                    // the loop.
                    try { File.Delete(filePath); }
                    catch (Exception) { }
                }
            }
        }

        [ComVisible(false)]
        public static void Remove(this CmsMediaFile mediaFile)
        {
            // Wraps the item so it goes through the same lookup and delete loop.
            Remove(new List<CmsMediaFile> { mediaFile});
        }
    }
}
