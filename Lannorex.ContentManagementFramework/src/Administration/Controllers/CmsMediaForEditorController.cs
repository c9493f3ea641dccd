/*
 * Serves the rich-text editor's file browser from CMS media records rather than disk folders.
 * Browse lists every media record as a root folder, and for a named folder lists that record's
 * image files. Thumbnail reads a numeric id from the path and renders a 96 by 96 image through
 * MediaFileHandler. Both share one CmsMediaService created per controller instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Telerik.Web.Mvc.UI;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    [CmsAuthorize]
    public class CmsMediaForEditorController : EditorFileBrowserController
    {
        private readonly CmsMediaService _mediaService;

        public override string[] ContentPaths
        {
            get
            {
                // Only the root is offered as a content path, because the folders come from media
                // records and not from the file system.
                return new[] { "/" };
            }
        }

        protected IEnumerable<Domain.CmsMedia> AllMedia
        {
            get
            {
                // Subfolders too: a folder path ends in the folder's own name.
                return _mediaService.FindAllWithSubfolders();
            }
        }

        public CmsMediaForEditorController()
        {
            _mediaService = new CmsMediaService();
        }
        
        public override JsonResult Browse(string path)
        {
            // A folder path ("/Parent/Sub/") names its last folder.
            path = path.Trim('/').Split('/').Last();
            // Decoding runs after the split, so an encoded slash inside a folder name survives:
            // "/Photos/My%20Trip/" becomes "My%20Trip", then "My Trip".
            path = Server.UrlDecode(path);

            var result = new BrowseResult
            {
                ContentPaths = ContentPaths,
                Path = string.Empty,
            };

            var media = AllMedia;
            // With no media at all, Files and Directories are never assigned and Path stays empty.
            if (null != media && media.Any())
            {
                if (string.IsNullOrWhiteSpace(path))
                {
                    // An empty path means the root: each record becomes a directory named by its
                    // FolderName, and no files are listed.
                    result.Directories = media.Select(p => new DirectoryEntry()
                    {
                        Name = p.FolderName, 
                    });
                    result.Files = new List<FileEntry>();
                    result.Path = path;
                }
                else
                {
                    // Matching ignores case and takes the first record with that FolderName, so
                    // duplicate names resolve to the earliest one in AllMedia's order.
                    var parentMedia = media.FirstOrDefault(p => p.FolderName.Equals(path, StringComparison.OrdinalIgnoreCase));
                    if (null != parentMedia)
                    {
                        // The record is reloaded by Id to get its MediaContents, which are then
                        // narrowed to entries whose main file is an image.
                        var images = _mediaService.FindOne(parentMedia.Id).MediaContents;
                        if (null != images && images.Any())
                        {
                            images = images.Where(p => p.MainFile.IsImage);
                        }
                        result.Files = null != images && images.Any()
                           ? images.Select(p => new FileEntry()
                           {
                               Name = p.MainFile.FrontEndUrl.TrimStart('/'),
                               Size = p.MainFile.FileSize,
                           })
                           : new List<FileEntry>();
                    }
                    // A folder name that matches no media record lists no files.
                    result.Files = result.Files ?? new List<FileEntry>();
                    result.Directories = new List<DirectoryEntry>();
                    // Path keeps the folder name only when no files are listed, because each
                    // listed file name already carries its full URL.
                    result.Path = result.Files.Count() == 0 ? path : string.Empty;
                }
            }

            return Json(result);
        }

        public override ActionResult Thumbnail(string path)
        {
            ActionResult result = null;
            if (!string.IsNullOrWhiteSpace(path))
            {
                var fileIds = path.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
                if (fileIds.Length > 0)
                {
                    // The last segment's text before its first dot is used: "/media/123.jpg" gives
                    // "123". A stem that is not a number skips the handler.
                    path = fileIds[fileIds.Length - 1].Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];
                    var id = 0;
                    if (int.TryParse(path, out id))
                    {
                        var handler = new MediaFileHandler(HttpContext);
                        result = handler.GetMediaFile(id, 96, 96, null);
                    }
                }
            }
            // An empty path or an id that cannot be parsed yields an EmptyResult instead of null.
            return result ?? new EmptyResult();
        }
    }
}
