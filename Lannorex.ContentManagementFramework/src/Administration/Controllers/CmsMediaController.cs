/*
 * Serves the administration screens for media folders and the files they hold: listing, creating,
 * editing, deleting, moving and viewing them. Each action reads or writes through the folder, file
 * and content services. It then renders a view, returns a partial for AJAX callers, or redirects
 * to the folder list or the parent folder. Sort and type choices arrive as plain strings and
 * become both LINQ orderings and select lists placed in ViewBag. Deleting a folder first gathers
 * it and its descendants, removes their stored files and file records, and only then removes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Admin controller for media folders. Several actions build a result variable and fall back to
    /// a redirect to Index when the requested record cannot be found.
    /// </summary>
    public class CmsMediaController : CmsAdminController
    {

        private readonly CmsMediaService _mediaService;
        private readonly CmsMediaFileService _cmsMediaFileService;
        /// <summary>
        /// Not readonly because MediaContentService creates it on first use; the constructor leaves
        /// it null.
        /// </summary>
        private CmsMediaContentService _mediaContenService;

        public CmsMediaController()
        {
            _mediaService = new CmsMediaService();
            _cmsMediaFileService = new CmsMediaFileService();
            _mediaContenService = null;
        }

        /// <summary>
        /// Creates the content service on first access and reuses it for the rest of this
        /// controller instance.
        /// </summary>
        private CmsMediaContentService MediaContentService
        {
            get { return _mediaContenService ?? (_mediaContenService = new CmsMediaContentService()); }
        }

        /// <summary>
        /// Sort choices for the order drop-downs. The values match the strings tested in Index and
        /// Get, and the empty value gives the default ascending name order; texts come from GetText
        /// with the cms_Media group.
        /// </summary>
        private IEnumerable<SelectListItem> OrderByModes
        {
            get
            {
                return new[]
                           {
                               new SelectListItem { Value = "", Text = GetText("Order by", "cms_Media") },
                               new SelectListItem { Value = "AZ", Text = GetText("A-Z", "cms_Media") },
                               new SelectListItem { Value = "ZA", Text = GetText("Z-A", "cms_Media") },
                               new SelectListItem { Value = "Updated", Text = GetText("Most Recently Updated", "cms_Media") }, 
                           };
            }
        }

        /// <summary>
        /// Type filter choices. The chosen value is passed unchanged to FindWithMimeType, and all
        /// is the default.
        /// </summary>
        private IEnumerable<SelectListItem> FilterTypeModes
        {
            get
            {
                return new[]
                           {
                               new SelectListItem { Value = "all", Text = GetText("All types", "cms_Media") },
                               new SelectListItem { Value = "video", Text = GetText("Videos", "cms_Media") },
                               new SelectListItem { Value = "image", Text = GetText("Images", "cms_Media") },
                               new SelectListItem { Value = "audio", Text = GetText("Audio", "cms_Media") },
                               new SelectListItem { Value = "application", Text = GetText("Documents", "cms_Media") }
                           };
            }
        }

        /// <summary>
        /// Any orderBy other than ZA or Updated, including AZ and the empty default, sorts by
        /// FolderName ascending. Updated sorts newest first by DateLastUpdated, falling back to
        /// DateCreated for folders never updated.
        /// </summary>
        public ActionResult Index(string orderBy = "", string filterType = "all")
        {
            var media = _mediaService.FindWithMimeType(filterType);

            if (orderBy == "ZA")
                media = media.OrderByDescending(e => e.FolderName);
            else if (orderBy == "Updated")
                media = media.OrderByDescending(e => e.DateLastUpdated.GetValueOrDefault(e.DateCreated));
            else
                media = media.OrderBy(e => e.FolderName);

            // The incoming values are passed as the selected values, so the drop-downs show the
            // choices that produced this list.
            ViewBag.OrderBySelectList = new SelectList(OrderByModes, "Value", "Text", orderBy);
            ViewBag.FilterTypeSelectList = new SelectList(FilterTypeModes, "Value", "Text", filterType);

            return View(media);
        }

        public ActionResult Add(int? parentId)
        {
            // Presets the parent when the form is opened from inside a folder, so the new folder
            // is created beneath it.
            var model = new CmsMedia();
            if (parentId.HasValue)
                model.ParentMediaId = parentId;
            SetFolders();
            return View(model);
        }

        [HttpPost]
        public ActionResult Add(CmsAdminMediaSaveModel model)
        {
            ActionResult result = null;
            if (model != null)
            {
                if (ModelState.IsValid)
                {
                    var media = model.ConvertToMedia();
                    _mediaService.Add(media);
                    
                    // Normal posts return to the parent folder or to the root list. AJAX posts are
                    // redirected to SelectMedia with the id read from the entity after Add.
                    if (!this.Request.IsAjaxRequest())
                    {
                        result = model.ParentMediaId.HasValue
                                     ? RedirectToAction("Get", new { Id = model.ParentMediaId.Value })
                                     : RedirectToAction("Index");
                    }
                    else
                    {
                        result = RedirectToAction("SelectMedia", new {Id = media.Id});
                    }

                }
                else
                {
                    // Refills the folder choices needed to redisplay the form; the fall-through
                    // below then renders the posted values.
                    SetFolders();
                }
            }
            return result ?? View(model.ConvertToMedia());
        }

        /// <summary>
        /// Shows one folder with its sub-folders and content or, for AJAX calls, only a page of
        /// content as the MediaContentList partial. Content comes from the folder, or from a
        /// keyword search scoped by id when searchQuery is set, which replaces the folder's
        /// content. Sorting applies to both sub-folders and content.
        /// </summary>
        public ActionResult Get(int? id = null, int? page = null, int? size = null, bool isInAjax = false, string orderBy = "", string searchQuery = "")
        {
            ActionResult result = null;
            IEnumerable<CmsMediaContent> content = null;
            var model = new CmsMediaModel();

            // Ids of zero or less and unknown ids leave content null, so the folder part of the
            // model stays empty unless a search supplies content.
            if (id != null && id > 0)
            {
                var media = _mediaService.FindOne(id.Value);
                if (media != null)
                {
                    content = media.MediaContents;
               
                    if (media.SubFolders != null)
                    {
                        if (orderBy == "ZA")
                            media.SubFolders = media.SubFolders.OrderByDescending(e => e.FolderName);
                        else if (orderBy == "Updated")
                            media.SubFolders = media.SubFolders.OrderByDescending(e => e.DateLastUpdated.GetValueOrDefault(e.DateCreated));
                        else
                            media.SubFolders = media.SubFolders.OrderBy(e => e.FolderName);
                    }

                    ViewBag.CurrentMediaId = media.Id;

                    if (!isInAjax)
                    {
                        // A parent entry is put first in the sub-folder list and given
                        // TotalMediaContent -1; for a top-level folder a new empty CmsMedia takes
                        // that place. Because this runs after sorting, the entry stays first.
                        var parent = media.ParentMediaId != null ? _mediaService.FindOne((int) media.ParentMediaId) : new CmsMedia();
                        parent.TotalMediaContent = -1;
                        media.SubFolders = new[] { parent }.Concat(media.SubFolders ?? new List<CmsMedia>());

                        model.CmsMedia = media;
                        model.SubFolders = media.SubFolders.ToList();
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(searchQuery))
            {
                // Search results replace the folder content even when id is null or unknown, and
                // IsPartialContent is set in ViewBag.
                content = MediaContentService.FindByKeywords(searchQuery, id);
                ViewBag.MediaSearchQuery = searchQuery;
                ViewBag.IsPartialContent = true;
            }
      
            if (content != null)
            {
                if (orderBy == "ZA")
                    content = content.OrderByDescending(e => e.MediaContentName);
                else if (orderBy == "Updated")
                    content = content.OrderByDescending(e => e.DateLastUpdated.GetValueOrDefault(e.DateCreated));
                else
                    content = content.OrderBy(e => e.MediaContentName);

                // Paging defaults to page 1 with 32 items and applies only to AJAX responses. For
                // example, page 3 with size 20 skips 40 items and takes the next 20; the full view
                // receives the whole sorted list.
                var contentSize = size ?? 32;
                var contentPage = page ?? 1;

                if (!isInAjax)
                {
                    model.Contents = content != null ? content.ToList() : null;
                    result = View(model);
                }
                else
                {
                    result = PartialView("MediaContentList", content.Skip((contentPage - 1) * contentSize).Take(contentSize));
                }
            }
            else
            {
                // With no content, a full request still renders the folder model with Contents
                // null, and an AJAX request gets an empty list.
                if (!isInAjax)
                {
                    model.Contents = content != null ? content.ToList() : null;
                    result = View(model);
                }
                else
                {
                    result = PartialView("MediaContentList", new List<CmsMediaContent>());
                }
            }

            // Set after the result is built, which still works because ViewBag is read only when
            // the result executes.
            ViewBag.OrderBySelectList = new SelectList(OrderByModes, "Value", "Text", orderBy);

            return result ?? RedirectToAction("Index");
        }

        public ActionResult Edit(int id)
        {
            ActionResult result = null;

            // Non-positive or unknown ids go back to the list; SetFolders is given the current id.
            if (id > 0)
            {
                var model = _mediaService.FindOne(id);

                if (model != null)
                {
                    SetFolders(id);
                    result = View(model);
                }
            }

            return result ?? RedirectToAction("Index");
        }

        [HttpPost]
        public ActionResult Edit(CmsAdminMediaSaveModel model)
        {
            ActionResult result = null;

            if (model != null)
            {
                // A non-empty Delete field turns the post into a delete and skips model
                // validation.
                if (!string.IsNullOrEmpty(model.Delete))
                {
                    //Remove all content associated with folder to remove
                    var media = _mediaService.FindAllWithSubfolders();
                    if (media != null)
                    {
                        //Finding content folders that should  be deleted
                        var mediaFiles = _cmsMediaFileService.FindByFolderIds(FilterMediaByParentMediaId(media, model.Id).Select(x => x.Id));
                        if (mediaFiles != null)
                        {
                            //Removing content files
                            FileManager.Remove(mediaFiles);
                            // Records are removed after the stored files, using the ids from the
                            // same loaded list.
                            _cmsMediaFileService.RemoveByIds(mediaFiles.Select(x => x.Id));
                        }
                    }

                    //Removing directory itself
                    _mediaService.Remove(model.Id);
                    // Delete returns here, so the save logic below never runs for it.
                    return RedirectToAction("Index");
                }

                if (ModelState.IsValid)
                {
                    // Saves the converted model, then returns to its parent folder, or to the list
                    // for a top-level folder.
                    _mediaService.Save(model.ConvertToMedia());
                    result = model.ParentMediaId == null
                                 ? RedirectToAction("Index")
                                 : RedirectToAction("Get", new { Id = model.ParentMediaId.Value });
                }
                else
                {
                    SetFolders(model.Id);
                }
            }

            // Reached when validation fails, and redisplays the posted values converted to a
            // CmsMedia.
            return result ?? View(model.ConvertToMedia());
        }

        public ActionResult MediaNotFound()
        {
            return View();
        }

        public ActionResult SelectMedia(int? id)
        {
            // A missing folder list becomes an empty one, so the picker model always receives a
            // list; id is passed along with it.
            var media = _mediaService.FindAllWithSubfolders() ?? new List<CmsMedia>();
            return PartialView(new CmsAdminMediaModel(media.ToList(), id));
        }

        /// <summary>
        /// Shows a single content item in the Get view by loading the owning folder and narrowing
        /// its MediaContents to the item with this id. This action overloads the name View, but
        /// View("Get", model) takes a string and a model, so it resolves to the base controller
        /// method.
        /// </summary>
        public ActionResult View(int id)
        {
            ActionResult result = null;
            if (id > 0)
            {
                var mediaContent = MediaContentService.FindOne(id);
                if (mediaContent != null)
                {
                    var media = _mediaService.FindOne(mediaContent.MediaId);
                    if (media != null)
                    {
                        media.MediaContents = media.MediaContents.Where(c => c.Id == id);
                    }
                    // No selected value is given, so the order drop-down shows its first entry.
                    ViewBag.OrderBySelectList = new SelectList(OrderByModes, "Value", "Text");
                    ViewBag.IsPartialContent = true;

                    var model = new CmsMediaModel 
                                    {
                                        CmsMedia = media,
                                        Contents = media != null ? media.MediaContents.ToList() : null
                                    };

                    
                    result = View("Get", model);
                }
            }

            return result ?? RedirectToAction("Index");
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChangeFolderParent(int id, int newId)
        {
            var media = _mediaService.FindOne(id);
            // newId 0 moves the folder to the top level by clearing its parent.
            if (newId != 0)
            {
                media.ParentMediaId = newId;
            }
            else
            {
                media.ParentMediaId = null;
            }
            _mediaService.Save((media));
            // Replies with the plain text 1.
            return Content("1");
        }

        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult ChangeContentFolder(int id, int newId)
        {
            var mediaContent = MediaContentService.FindOne(id);
            mediaContent.MediaId = newId;
            // The field is used directly because the FindOne call through MediaContentService
            // above has already created it.
            _mediaContenService.Save(mediaContent);
            return Content("1");
        }

        public ActionResult CreateNewFolder()
        {
            SetFolders();
            // Non-AJAX requests get an empty response; AJAX requests get the MediaDetails partial
            // for a blank folder.
            return Request.IsAjaxRequest() ? (ActionResult)PartialView("MediaDetails", new CmsMedia()) : new EmptyResult();
        }

        /// <summary>
        /// Collects the folder with Id parentMediaId and every descendant of it. Passes repeat
        /// until no new folder is added, so descendants are found whatever order the sequence
        /// FindAllWithSubfolders returns is in.
        /// </summary>
        private IEnumerable<CmsMedia> FilterMediaByParentMediaId(IEnumerable<CmsMedia> media, int parentMediaId)
        {
            var result = new List<CmsMedia>();
            bool added;
            do
            {
                added = false;
                foreach (var cmsMedia in media)
                {
                    // Folders already collected are skipped, so each appears once and a pass sets
                    // added only for new ones; this is what lets the loop end.
                    if (result.Any(x => x.Id == cmsMedia.Id))
                        continue;

                    // The starting folder itself is part of the result.
                    if (cmsMedia.Id == parentMediaId)
                    {
                        result.Add(cmsMedia);
                        added = true;
                        continue;
                    }

                    // A folder joins if it is a direct child or its parent was collected earlier.
                    // For example, with folders in the order 5, 7 (parent 9), 9 (parent 5) and
                    // start 5: pass one adds 5, skips 7 because 9 is not yet in, and adds 9. Pass
                    // two adds 7, and pass three adds nothing and stops.
                    if (cmsMedia.ParentMediaId == parentMediaId || result.Any(x => x.Id == cmsMedia.ParentMediaId))
                    {
                        result.Add(cmsMedia);
                        added = true;
                    }

                }
            } while (added);
            return result;
        }
    }
}
