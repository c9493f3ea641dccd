/*
 * An MVC administration controller that lists, adds, edits, previews and deletes content items
 * belonging to a content type, and serves a content picker, a JSON item list and a revision
 * history. Typed content work goes through ContentService and ContentTypeService, while
 * GenericContentService, supplied by the base class, runs property-keyed queries over a content
 * type's items. The Add and Edit posts turn the bound model into a domain entity, persist it, then
 * write the posted meta values onto it. A successful write redirects to the owning content type's
 * edit page, and an invalid post re-renders the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Request validation is switched off for every action here, so posted fields containing HTML
    /// markup reach model binding.
    /// </summary>
    [ValidateInput(false)]
    public class CmsContentController: CmsAdminController<CmsContent>
    {
        #region Fields

		/// <summary>
		/// Both service fields start out null and are filled on first use by the properties below.
		/// </summary>
		private CmsContentTypeService _contentTypeService;
		private CmsContentService _contentService;

		#endregion

        #region Properties

        /// <summary>
        /// Lazily creates one service per controller instance; the getter is virtual, so a subclass
        /// can return another instance.
        /// </summary>
        protected virtual CmsContentTypeService ContentTypeService
        {
            get
            {
                if (_contentTypeService == null)
                {
                    _contentTypeService = new CmsContentTypeService();
                }

                return _contentTypeService;
            }
        }

        protected virtual CmsContentService ContentService
        {
            get
            {
                if (_contentService == null)
                {
                    _contentService = new CmsContentService();
                }

                return _contentService;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Pages the contents of content type id by PublicContentId, with a null page treated as
        /// page 1. For example, page 3 with a DefaultPageSize of 10 skips 20 items and takes 10.
        /// Total counts every item of the type with a separate query. An id of zero or less, or an
        /// unknown type, falls through to the redirect.
        /// </summary>
        public virtual ActionResult Index(int id, int? page, bool isInAjax = false)
        {
            ActionResult actionResult = null;
            if (id > 0)
            {
                CmsContentType contentType = ContentTypeService.FindOne(id);

                if (contentType != null)
                {
                    actionResult = PartialView("Index", new CmsAdminContentModel
                    {
                        Contents = GenericContentService.GetAll(id)
                        .OrderBy(p => p["PublicContentId"])
                        .Skip((page.GetValueOrDefault(1) - 1) * DefaultPageSize)
                        .Take(DefaultPageSize),
                        Total = GenericContentService.GetAll(id).Count(),
                        ContentType = contentType,
                        HidePager = isInAjax
                    });
                }
            }

            return actionResult?? RedirectToAction("index", "cmscontenttype");
        }

        public virtual ActionResult Add(int id)
        {
            ViewBag.ContentTypeName = ContentTypeService.FindOne(id).ContentTypeName;
            return View(id);
        }

        [HttpPost]
        public virtual ActionResult Add(CmsContentModel model)
        {
            ActionResult actionResult = null;
            if (ModelState.IsValid)
            {
                CmsContent content = model.ToDomainEntity();
                // Forcing Id to 0 makes the entity be added as a new item whatever id was posted.
                content.Id = 0;
                ContentService.Add(content);
                // Meta values are applied only after Add has run on the content.
                SaveMetas(model, content);
            }
            else
            {
                ViewBag.ContentTypeName = ContentTypeService.FindOne(model.ContentTypeId).ContentTypeName;
                actionResult = View(model.ContentTypeId);
            }

            return actionResult ?? RedirectToAction("edit", "cmscontenttype", new
            {
                id = model.ContentTypeId
            });
        }

        /// <summary>
        /// Does nothing when no metas were posted. Each meta's Type string is resolved with
        /// Type.GetType before the value is set, and immediatelyCreate is passed through unchanged;
        /// only the invalid-edit path passes false.
        /// </summary>
        private static void SaveMetas(CmsContentModel model, CmsContent content, bool immediatelyCreate = true)
        {
            if (model.Metas != null)
            {
                foreach (CmsEntityMetaModel meta in model.Metas)
                {
                    content.SetMetaValue(meta.Name, meta.Value, Type.GetType(meta.Type), immediatelyCreate);
                }
            }
        }

        public virtual ActionResult Edit(int id)
        {
            // The model is built from the content id, with 0 passed as the content type id.
            CmsContentModel model = new CmsContentModel(id, 0);
            ViewBag.ContentTypeName = ContentTypeService.FindOne(model.ContentTypeId).ContentTypeName;
            return View(model);
        }

        public virtual ActionResult Preview(int id)
        {
            CmsContentModel model = new CmsContentModel(id, 0);
            // Preview renders the Edit view with the same model, switched to revision mode.
            model.EditMode = EditMode.Revision;
            return View("Edit", model);
        }

        [HttpPost]
        public virtual ActionResult Edit(CmsContentModel model)
        {
            ActionResult actionResult;
            if (ModelState.IsValid)
            {
                CmsContent content = model.ToDomainEntity();
                ContentService.Save(content);
                SaveMetas(model, content);
                actionResult = RedirectToAction("edit", "cmscontenttype", new
                {
                    id = model.ContentTypeId
                });
            }
            else
            {
                // Rebuilds what the view needs from the posted values so that the redisplayed form
                // shows what the user entered.
                var contentType = ContentTypeService.FindOne(model.ContentTypeId);
                ViewBag.ContentTypeName = contentType.ContentTypeName;
                model.ContentType = contentType;
                model.Content = model.ToDomainEntity();
                // False is passed so metas are set on this rebuilt entity, which was never saved.
                SaveMetas(model, model.Content, false);
                actionResult = View(model);
            }

            return actionResult;
        }

        public virtual ActionResult ContentDetails(int id, int contentTypeId, EditMode mode = EditMode.Usual)
        {
            return PartialView(new CmsContentModel(id, contentTypeId) { EditMode = mode });
        }

        public virtual ActionResult ContentPicker(string defaultContentType, object additionalParameters)
        {
            // Only non-system types are offered, sorted by name. When defaultContentType matches a
            // type name ignoring case, that type's items become select options with ContentTitle
            // as text and the id as value.
            var contentTypes = ContentTypeService.FindAll().Where(p => !p.IsSystemType).OrderBy(p => p.ContentTypeName);
            IEnumerable<SelectListItem> contents = null;
            string contentTypeId = "";

            if (!string.IsNullOrEmpty(defaultContentType))
            {
                var contentType =
                    contentTypes.FirstOrDefault(p => p.ContentTypeName.Equals(defaultContentType,
                        StringComparison.OrdinalIgnoreCase));
                if (contentType != null)
                {
                    contentTypeId = contentType.Id.ToString();
                    // ToList runs the query before Select, so ContentTitle is turned into a string
                    // on loaded items.
                    contents = GenericContentService.GetAll(contentType.Id).OrderBy(p => p["ContentTitle"])
                        .ToList()
                        .Select(p => new SelectListItem()
                        {
                            Text = p["ContentTitle"].ToString(),
                            Value = p.Id.ToString()
                        });
                }
            }

            // The anonymous object is converted to an expando so the view can read its members
            // dynamically.
            return PartialView(new
            {
                ContentTypes = contentTypes.ToList(),
                Contents = contents,
                SelectedType = contentTypeId
            }.ToExpando());
        }

        public ActionResult GetItems(int id)
        {
            // Json is called without a request behavior, so MVC's default refuses GET requests for
            // this result.
            return this.Json(GenericContentService.GetAll(id).OrderBy(p => p["ContentTitle"]));
        }

        public override ActionResult Delete(int id)
        {
            // The item is fetched before removal so its content type id is still known for
            // re-rendering the list, which comes back on its first page.
            var content = ContentService.FindOne(id);
            ContentService.Remove(id);
            return Index(content.ContentTypeId, null, false);
        }

        public ActionResult Revisions(int publicId, int typeId)
        {
            // Takes the revisions of the type that share publicId, adds the updating user's first
            // and last names through LastUpdatedBy, and orders them newest Id first. Only the four
            // named columns are kept.
            var items = GenericContentService.GetAllRevisions(typeId).Where(p => p.PropertyEquals("PublicContentId", publicId))
                .JoinWith<CmsUser>(p => p.Id, "LastUpdatedBy", p => new { p.Firstname, p.Lastname })
                .OrderByDescending(p => p["Id"])
                .SelectProperties("Id", "ContentTitle", "DateLastUpdated", "LastUpdatedBy")
                .ToList();

            return PartialView(items);
        }

        #endregion
    }
}
