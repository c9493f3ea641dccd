/*
 * Backs the admin media picker, which lists media folders and media content items and records
 * uploaded files as content items. Index and Load both get their items from GetMediaContent, which
 * filters the content service's items, takes one page and writes the total count and filter values
 * into ViewBag for the partial views. Index also nests the folders with TransformToTree, while
 * Browse passes them as a flat list. SaveMediaContent adds a content item and then a primary link
 * from it to the chosen file.
 */
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    public class CmsMediaPickerController : CmsAdminController
    {
        #region private fields

        private CmsMediaService _mediaService;
        private CmsMediaContentService _mediaContentService;

        #endregion

        #region constructor

        public CmsMediaPickerController()
        {
            _mediaService = new CmsMediaService();
            _mediaContentService = new CmsMediaContentService();
        }

        #endregion

        /// <summary>
        /// Default page size for Load and GetMediaContent when the caller passes none.
        /// </summary>
        private const int _pageSize = 5;

        [HttpPost]
        public ActionResult Index(string elementId, string mediaTypes = null)
        {
            // получил все медиа
            var media = TransformToTree(_mediaService.FindAllWithSubfolders());
            var mediaContent = GetMediaContent(mediaTypes: mediaTypes);

            ViewBag.ElementId = elementId;
            ViewBag.MediaTypes = mediaTypes;

            return PartialView("Index", new Tuple<IEnumerable<CmsMedia>, IEnumerable<CmsMediaContent>>(media, mediaContent));
        }

        /// <summary>
        /// A mediaId of 0 means no folder filter, and page counts from 1.
        /// </summary>
        public ActionResult Load(int mediaId = 0, string keyword = null, int page = 1, int size = _pageSize, string mediaTypes = null)
        {
            var mediaContent = GetMediaContent(mediaId, keyword, page, size, mediaTypes);
            return PartialView("Load", mediaContent);
        }

        public ActionResult Browse(string elementId)
        {
            // Unlike Index, the folders stay flat here, only sorted by parent id.
            var allMedia = _mediaService.FindAllWithSubfolders()
                .OrderBy(c => c.ParentMediaId);
            ViewBag.ElementId = elementId;

            return PartialView("Browse", allMedia);
        }

        /// <summary>
        /// Сохранить ифно о мультимедиа элементе, загружаемым из панели редактирования
        /// </summary>
        [HttpPost]
        public ActionResult SaveMediaContent(int mediaId, int fileId, string title)
        {
            // If an id is not positive or the file is not found, nothing is stored, but the
            // response still has Success true, only without FileId or FileName.
            if (mediaId > 0 && fileId > 0)
            {
                var mediaFileService = new CmsMediaFileService();
                CmsMediaFile file = mediaFileService.FindOne(fileId);
                if (file != null)
                {
                    var name = !string.IsNullOrEmpty(title)
                                   ? title
                                   : file.OriginalFileName;
                    var newContent = new CmsMediaContent
                        {
                            MediaId = mediaId,
                            MetaCode = name,
                            MediaContentName = name
                        };

                    // This Add runs before the link is built because the link reads newContent.Id
                    // from the added item.
                    _mediaContentService.Add(newContent);

                    var mediaContentFileLink = new CmsMediaContentFileLink
                        {
                            MediaContentId = newContent.Id,
                            MediaFileId = fileId,
                            IsPrimary = true
                        };

                    var fileLinkService = new BusinessServiceFacade<CmsMediaContentFileLink, int>();
                    fileLinkService.Add(mediaContentFileLink);

                    return Json(new { Success = true, FileId = fileId, FileName = file.LinkedFileName });
                }
            }
            return Json(new { Success = true });
        }

        private List<CmsMediaContent> GetMediaContent(int mediaId = 0, string keyword = null, int page = 1, int size = _pageSize, string mediaTypes = null)
        {
            var mediaContent = _mediaContentService.FindAll();

            if (mediaId > 0)
            {
                mediaContent = mediaContent.Where(c => c.MediaId == mediaId);
            }

            if (!string.IsNullOrWhiteSpace(keyword))
            {
                keyword = keyword.Trim();
                mediaContent = mediaContent.Where(c => c.MediaContentName.Contains(keyword));
            }

            if (!string.IsNullOrWhiteSpace(mediaTypes))
            {
                var splittedMediaTypes = mediaTypes.Split(',');
                // Each comma-separated type is paired with every item and kept where
                // MainFile.ContentType equals it exactly, so entries are not trimmed, and a type
                // listed twice lists its items twice.
                mediaContent = splittedMediaTypes.SelectMany(s => mediaContent, (s, cmsMediaContent) => new { s, cmsMediaContent })
                                                 .Where(a => a.cmsMediaContent.MainFile.ContentType == a.s)
                                                 .Select(a => a.cmsMediaContent)
                                         .ToList();
            }
            // Take then Skip yields one page: with size 5 and page 3, Take(15) and then Skip(10)
            // leave items 11 to 15 in name order.
            var result = mediaContent.OrderBy(c => c.MediaContentName).Take(size * page).Skip(size * (page - 1)).ToList();

            // The total counts all filtered items, not just the page returned.
            ViewBag.TotalItems = mediaContent.Count();
            ViewBag.FolderId = mediaId;
            ViewBag.Keyword = keyword;
            ViewBag.MediaTypes = mediaTypes;

            return result;
        }

        /// <summary>
        /// Преобразовать плоский список папок в деревянный формат
        /// </summary>
        private IEnumerable<CmsMedia> TransformToTree(IEnumerable<CmsMedia> mediaItems)
        {
            // The loop runs from the last index down so that removing element i leaves the indices
            // still to be visited unchanged.
            var list = mediaItems.OrderBy(x => x.ParentMediaId).ToList();
            var count = list.Count;
            for (var i = count - 1; i >= 0; i--)
            {
                var element = list[i];
                // The lookup searches the shrinking list, so a folder whose parent has already
                // been moved under another folder is not matched and stays at the top level.
                var parent = list.FirstOrDefault(x => x.Id == element.ParentMediaId);
                if (parent == null)
                {
                    continue;
                }
                if (parent.SubFolders == null)
                {
                    parent.SubFolders = new List<CmsMedia>();
                }

                // SubFolders is copied into a list, extended and assigned back rather than added
                // to in place.
                var arr = parent.SubFolders.ToList();
                arr.Add(element);

                parent.SubFolders = arr;

                list.Remove(element);
            }
            // What remains are the folders for which no parent was found in the list; the others
            // now sit in their parent's SubFolders.
            return list;
        }
    }
}
