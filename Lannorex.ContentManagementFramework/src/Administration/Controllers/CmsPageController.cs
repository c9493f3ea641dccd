/*
 * Runs the administration screens for CMS pages: listing and filtering the page tree, adding
 * pages, editing and previewing revisions, starting workflow, copying, moving and deleting pages.
 * Page controls are edited in a session. Edit (GET) saves the page's current control list under a
 * memento key built from the page id. The Add* actions and DeletePageControl restore that list,
 * change it and save it back. Edit (POST) then matches the posted form fields against that list
 * through ParsePageControls, and SavePageControls writes the result to the stored page. Saves run
 * inside BusinessServiceTransaction, and after a commit CmsRoute is cleared or updated so changed
 * URLs are routed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using System.Dynamic;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.Web;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels;
using Lannorex.ContentManagementFramework.Web.Etc;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Page controller action set
    /// </summary>
    public class CmsPageController : CmsAdminWorkflowController<CmsPage>
    {
        #region Implementation

        /// <summary>
        /// Gets the page service
        /// </summary>
        /// <remarks>
        /// Could be overridden to add specific implementation for custom controller
        /// </remarks>
        protected virtual CmsPageService PageService
        {
            // Creates the service on first use and then reuses it for the life of this controller
            // instance; a derived controller can override the property to supply its own service.
            get
            {
                if (m_pageService == null)
                {
                    m_pageService = new CmsPageService();
                }
                return m_pageService;
            }
        }

        /// <summary>
        /// Gets the page control service
        /// </summary>
        /// <remarks>
        /// Could be overridden to add specific implementation for custom controller
        /// </remarks>
        protected virtual CmsPageControlService PageControlService
        {
            // Same lazy pattern as PageService; the page control service is used when controls are
            // written back and when a template change remaps controls to new regions.
            get
            {
                if (m_pageControlService == null)
                {
                    m_pageControlService = new CmsPageControlService();
                }
                return m_pageControlService;
            }
        }

        /// <summary>
        /// Gets the template service
        /// </summary>
        /// <remarks>
        /// Could be overridden to add specific implementation for custom controller
        /// </remarks>
        protected virtual CmsTemplateService TemplateService
        {
            // Lazily created; Add uses it for the default template and to look up the template
            // chosen in the form.
            get
            {
                if (m_templateService == null)
                {
                    m_templateService = new CmsTemplateService();
                }
                return m_templateService;
            }
        }

        /// <summary>
        /// The base workflow controller queries revisions through this property, so it shares the
        /// same lazily built page service that the edit actions use.
        /// </summary>
        protected override CmsEntityRevisionService<CmsPage> EntityRevisionService
        {
            get
            {
                return PageService;
            }
        }

        /// <summary>
        /// Builds the history rows for a page; when the page or its revision list is missing, an
        /// empty sequence is returned so the view never gets null.
        /// </summary>
        protected override IEnumerable<CmsAdminRevisionViewModel> PopulateRevisionModel(int entityId)
        {
            ViewBag.ViewUrl = "/admin/cmspage/view";
            var page = PageService.FindOne(entityId);
            IEnumerable<CmsPage> revisions = page != null ? PageService.FindAllRevisions(page) : null;
            // Every row carries the requested entityId as LatestRevisionId so the view can compare
            // each revision with it; Author falls back to the creator when no last-updated user is
            // recorded.
            return revisions != null ? revisions.Select(p =>
                        new CmsAdminRevisionViewModel(p)
                        {
                            Id = p.Id,
                            LatestRevisionId = entityId,
                            Author = String.IsNullOrEmpty(p.UserLastUpdatedBy) ? p.UserCreatedBy : p.UserLastUpdatedBy,
                        }) : new List<CmsAdminRevisionViewModel>().AsEnumerable();
        }

        /// <summary>
        /// Returns an empty list instead of null when the page is not found or the workflow service
        /// returns no notes.
        /// </summary>
        protected override IEnumerable<CmsWorkflow> PopulateWorkflowNotesModel(int entityId)
        {
            ViewBag.ViewUrl = "/admin/cmspage/view";
            var page = PageService.FindOne(entityId);
            var workflowNotes = page != null ? WorkflowService.FindAllWorkflowNotes(page) : null;

            return workflowNotes ?? new List<CmsWorkflow>();
        }

        /// <summary>
        /// A null IsLatestCompletedRevision counts as false, so routes are rebuilt only when the
        /// processed revision became the completed one; the base handler runs after the routes are
        /// cleared.
        /// </summary>
        protected override void OnWorkflowProcessed(WorkflowEventArgs<CmsPage> e)
        {
            // re-shuffle routes when page deployed
            if (e.Entity.IsLatestCompletedRevision.GetValueOrDefault(false))
            {
                ClearAllDependencies(true);
            }
            base.OnWorkflowProcessed(e);
        }

        /// <summary>
        /// Route dependencies are cleared after removal because the deleted page's URL must stop
        /// resolving; an exception from Remove propagates, and otherwise the result is always true.
        /// </summary>
        protected override bool _Delete(int id)
        {
            PageService.Remove(id);
            ClearAllDependencies(true);
            return true;
        }
        /// <summary>
        /// Form keys are read as "FieldName_ControlId", e.g. "AdminCaption_-3" gives field
        /// "AdminCaption" for control -3. Keys that do not split into exactly two parts, or whose
        /// second part is not an integer, are ignored. A field name that itself contains '_' is
        /// therefore never picked up. Returns an empty list when workingPage is null.
        /// </summary>
        protected virtual IEnumerable<CmsPageControl> ParsePageControls(CmsPage workingPage, NameValueCollection elements, int pageId)
        {
            var pageControls = new List<CmsPageControl>();

            if (workingPage != null)
            {
                // The result is taken only from this restored control list, so form fields for an
                // id not in it are dropped, and a listed control with no fields in the form is
                // left out, which is how controls removed on the client disappear.
                var oldPageControls = workingPage.PageControls.RestoreMemento(CreateMementoKey(pageId));
                var pageControlElements = new List<PageControlElement>();
                // Groups the posted values into one PageControlElement per control id, kept in the
                // order in which each id first appears in the form.
                for (var i = 0; i < elements.Count; i++)
                {
                    var key = elements.GetKey(i).Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                    if (key.Length == 2)
                    {
                        var pageControlId = 0;
                        if (Int32.TryParse(key[1], out pageControlId))
                        {
                            if (!pageControlElements.Any(e => e.Id == pageControlId))
                            {
                                pageControlElements.Add(new PageControlElement(pageControlId));
                            }
                            pageControlElements.First(e => e.Id == pageControlId).Add(key[0], elements[i]);
                        }
                    }
                }
                var order = 1;
                // Orders controls by the position of their first form field, so the client's
                // element order becomes the saved order; e.g. fields for -2 posted before fields
                // for 7 give -2 order 1 and 7 order 2.
                pageControls = oldPageControls.Where(p => pageControlElements.Any(e => e.Id == p.Id))
                                              .OrderBy(p => pageControlElements.FindIndex(e => e.Id == p.Id)).ToList(); ;
                pageControls.ForEach((p) =>
                {
                    var pageControlElement = pageControlElements.Find(e => e.Id == p.Id);
                    // A missing or empty caption keeps the caption already on the control instead
                    // of blanking it.
                    if (!String.IsNullOrEmpty(pageControlElement["AdminCaption"]))
                    {
                        p.AdminCaption = pageControlElement["AdminCaption"];
                    }
                    // Exactly one branch applies: a content id marks a content control, otherwise
                    // a module id marks a module control, otherwise the fields are stored as MVC
                    // partial parameters. Int32.Parse throws if the posted id is not numeric.
                    if (!String.IsNullOrWhiteSpace(pageControlElement["PageControlContentId"]))
                    {
                        p.PageControlContentId = Int32.Parse(pageControlElement["PageControlContentId"]);
                        p.PageControlContent = pageControlElement["PageControlContent"];
                    }
                    else if (!String.IsNullOrWhiteSpace(pageControlElement["ModuleId"]))
                    {
                        p.ModuleId = Int32.Parse(pageControlElement["ModuleId"]);
                        p.SaveCmsModuleParameters(HttpContext, pageControlElement);
                    }
                    else
                    {
                        p.SaveCmsMvcPartialControlParameters(HttpContext, pageControlElement);
                    }
                    // Order values run 1, 2, 3… across all parsed controls, regardless of which
                    // template region each belongs to.
                    p.PageControlOrder = order;
                    order += 1;
                });
            }
            return pageControls;
        }

        /// <summary>
        /// Appends a new, not yet persisted control to the page's saved control list and saves the
        /// list back under the same key, so later Add, Delete and Edit requests see it. Returns
        /// null and leaves renderMoveUp false when the page does not exist; callers then return an
        /// EmptyResult.
        /// </summary>
        protected virtual CmsPageControl CreatePageControl(PageControlTypeKind controlType, int pageId, int templateRegionId, int? moduleId, string pageControlViewValue, out bool renderMoveUp, String caption = null)
        {
            CmsPageControl result = null;
            renderMoveUp = false;
            var page = PageService.FindOne(pageId);
            if (page != null)
            {
                // When no list was saved under the key, the control list starts out empty.
                var pageControls = (page.PageControls.RestoreMemento(CreateMementoKey(pageId)) ?? new List<CmsPageControl>()) as IList<CmsPageControl>;
                // renderMoveUp is true when the region already holds a control, because the new
                // control is placed after it and can be moved up.
                renderMoveUp = pageControls.Where(p => p.TemplateRegionId == templateRegionId).Count() > 0;
                // New ids are negative so they cannot clash with stored ids. With ids {5, 8} the
                // minimum gives 4, which is reset to -1; with {-1, 3} the next id is -2. Each
                // further addition therefore takes the next lower negative number.
                int invertedPclId = pageControls.Any() ? pageControls.Min(p => p.Id) - 1 : -1; // don't reset ids after publish to be able to save pcl id in data-attributes
                if (invertedPclId > 0)
                {
                    invertedPclId = -1;
                }
                result = new CmsPageControl
                {
                    Id = invertedPclId,
                    PageControlTypeKey = (int)controlType,
                    PageControlOrder = pageControls.Any() ? pageControls.Max(p => p.PageControlOrder) + 1 : 1,
                    PageId = pageId,
                    TemplateRegionId = templateRegionId,
                    ModuleId = moduleId,
                    PageControlViewValue = pageControlViewValue,
                    AdminCaption = caption
                };

                if (controlType == PageControlTypeKind.Content)
                {
                    // Content controls get a content id one above the highest existing one, with
                    // missing ids counted as 0, e.g. {null, 4} gives 5; on an empty list it is 0.
                    result.PageControlContentId = pageControls.Any() ? pageControls.Max(p => p.PageControlContentId.GetValueOrDefault(0)) + 1 : 0;
                }

                pageControls.Add(result);
                page.PageControls = pageControls;
                page.PageControls.SaveMemento(CreateMementoKey(pageId));
            }
            return result;
        }

        /// <summary>
        /// Passing false does nothing; true drops the cached routes that depend on page URLs.
        /// </summary>
        protected static void ClearAllDependencies(bool urlChanged)
        {
            if (urlChanged)
            {
                CmsRoute.ClearByDependency();
            }
        }

        /// <summary>
        /// Guarantees exactly one leading slash: "about/us" and "//about/us" both become
        /// "/about/us", and null becomes "/".
        /// </summary>
        protected static string CreatePageUrlFromModel(string url)
        {
            return String.Format("/{0}", (url ?? string.Empty).TrimStart(new[] { '/' }));
        }

        /// <summary>
        /// The key ties the saved control list to one page id, e.g. page 12 uses "CmsPage_12";
        /// every action that reads or writes the list must build it the same way.
        /// </summary>
        private static string CreateMementoKey(int id)
        {
            return String.Format("CmsPage_{0}", id);
        }

        /// <summary>
        /// Delegates to the base overload with "Page" as the entity label.
        /// </summary>
        public override ActionResult EntityAnnotations(int id)
        {
            return EntityAnnotations(id, "Page");
        }

        /// <summary>
        /// Pages sharing a PageKey are only flagged, not forbidden. The error appears while
        /// IsSaveConfirmation is false, and the link in the message resubmits the form to confirm.
        /// The page being edited is excluded by id, and an empty key is skipped.
        /// </summary>
        private void CheckAvailablePageKeyOtherPages(CmsAdminPageModel model)
        {
            if (!string.IsNullOrEmpty(model.PageKey))
            {
                var otherPages = PageService.GetPagesByPageKey(model.PageKey).Where(x => x.Id != model.Id);
                if (!model.IsSaveConfirmation && otherPages.Any())
                {
                    ModelState.AddModelError("", "Specified PageKey already exists. Identical PageKeys are usefull if your site is multilanguage or if you're creating several versions of the same page, published in different time periods. Otherwise having identical PageKeys is a mistake. Continue? <a href='#' class='js-submit-page-edit'>Yes</a>");
                }
            }
        }

        /// <summary>
        /// Treats a latest revision with a higher id than the one being edited as proof that
        /// someone else saved in between. This relies on newer revisions receiving larger ids. Like
        /// the PageKey check, the error is suppressed once the user confirms.
        /// </summary>
        private void CheckIfSomeoneElseEditedThePage(CmsAdminPageModel model)
        {
            var latestPage = PageService.FindByPublicId(model.PublicPageId);
            if (!model.IsSaveConfirmation && latestPage.Id > model.Id)
            {
                ModelState.AddModelError("", "Someone else edited the page while you were editing it. Would you like to save your changes as a new latest revision? You will be able to review the other person's change in the page history and revert the page to that revision if needed. Continue? <a href='#' class='js-submit-page-edit'>Yes</a>");
            }
        }
        #endregion

        #region Action Methods

        /// <summary>
        /// Rendering page survey
        /// </summary>
        /// <param name="isPublished"></param>
        /// <param name="pageUrlFilter"></param>
        /// <returns></returns>
        public virtual ActionResult Index(bool? isPublished = null, string pageUrlFilter = null)
        {
            // The counts start at zero so the view has values even when there is no root page or a
            // page is selected.
            ViewBag.AllCount = 0;
            ViewBag.PublishedCount = 0;
            ViewBag.DraftCount = 0;

            IEnumerable<CmsPage> pages = null;

            var selectedPageId = 0;
            // The "page" query value selects a page. When it is positive, no list or counts are
            // loaded and the view receives a null model.
            int.TryParse(Request.QueryString[SelectedPageId], out selectedPageId);

            if (selectedPageId <= 0)
            {
                // Without a root page the listing is empty; otherwise the children of the root are
                // loaded through GetChildPages, starting one level below the root.
                var rootPage = PageService.RootPage;

                pages = rootPage != null
                               ? PageService.GetChildPages(rootPage.Id, true, rootPage.PageLevel + 1)
                               : new List<CmsPage>();
                if (!String.IsNullOrWhiteSpace(pageUrlFilter))
                {
                    pageUrlFilter = pageUrlFilter.Trim();
                    // The URL filter is a case-insensitive substring match, and pages without a
                    // URL never match.
                    pages = pages.Where(e => !string.IsNullOrEmpty(e.PageUrl) && e.PageUrl.IndexOf(pageUrlFilter, StringComparison.InvariantCultureIgnoreCase) >= 0);
                }
                if (rootPage != null)
                {
                    // The counts come from the service for the whole tree under the root, so they
                    // ignore the URL and publish filters applied to the list.
                    var counts = PageService.GetCountsForDifferentStatusPages(rootPage.Id);

                    ViewBag.AllCount = counts.All;
                    ViewBag.PublishedCount = counts.Published;
                    ViewBag.DraftCount = counts.Drafts;
                }

                // A null isPublished shows both published pages and drafts.
                if (isPublished.HasValue)
                {
                    pages = pages.Where(e => e.IsPublished == isPublished.Value);
                }
            }
            ViewBag.IsPublished = isPublished;
            ViewBag.PageUrlFilter = pageUrlFilter;

            return View(pages);
        }

        /// <summary>
        /// Add page action
        /// </summary>
        /// <returns></returns>
        public virtual ActionResult Add()
        {
            // New pages default to the default template, the root page as parent, content
            // behaviour, and visible and published, with the page type derived from the template
            // type.
            ViewData["type"] = "Page".ToLower();
            ViewBag.CurrentTemplateRegion = 0;

            var templateDefault = TemplateService.DefaultTemplate;
            var parentPage = PageService.RootPage;
            var page = new CmsPage
            {
                PageBehaviourTypeKey = (int)CmsPageBehaviourTypeKind.Content,
                PageTypeKey = (int)templateDefault.TemplateType.Convert(),
                Template = templateDefault,
                ParentPage = parentPage,
                IsVisible = true,
                IsPublished = true
            };
            return View(new CmsAdminPageModel(page));
        }

        /// <summary>
        /// Add page action
        /// </summary>
        /// <param name="model">Page model for adding</param>
        /// <returns></returns>
        [HttpPost]
        public virtual ActionResult Add(CmsAdminPageModel model)
        {
            // A null result at the end means the form is shown again with the posted values and
            // any ModelState errors.
            ActionResult result = null;

            if (model != null)
            {
                if (ModelState.IsValid)
                {
                    var page = model.ConvertToPage(false);
                    // The URL must match _pageUrlRegex only when the page type requires a URL;
                    // pages that need no URL pass this check and are saved with an empty URL.
                    var pageRelativeUrlChecked = !page.IsUrlRequired || (model.PageUrl != null && _pageUrlRegex.IsMatch(model.PageUrl));
                    if (pageRelativeUrlChecked)
                    {
                        // An unknown template id sends the user back to the list without saving
                        // anything.
                        var template = TemplateService.FindOne(model.TemplateId);
                        if (template != null)
                        {
                            model.PageTypeKey = (int)template.TemplateType.Convert();
                            if (page.IsUrlRequired)
                            {
                                model.PageUrl = CreatePageUrlFromModel(model.PageUrl);
                            }
                            else
                            {
                                model.PageUrl = "";
                            }
                            model.UseFileCache = false;
                            // The transaction covers the page and its meta entities, so the page
                            // and its redirect meta values commit together. The commit comes
                            // before UpdateRoutes so the routes are built from saved data.
                            using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsEntityMeta>().With<CmsEntityMetaField>().With<CmsEntityMetaFieldLink>())
                            {
                                try
                                {
                                    // A page posted without a parent is placed under the root
                                    // page, if one exists.
                                    if (!model.ParentPageId.HasValue)
                                    {
                                        var rootPage = PageService.RootPage;
                                        if (rootPage != null)
                                        {
                                            model.ParentPageId = rootPage.Id;
                                        }
                                    }
                                    // The page is converted again here because the template type,
                                    // URL and parent were changed on the model after the first
                                    // conversion, which served only to read IsUrlRequired.
                                    var item = model.ConvertToPage(false);
                                    // Without workflow the new page is the completed revision at
                                    // once; with workflow it stays incomplete until the workflow
                                    // finishes.
                                    item.IsLatestCompletedRevision = !CmsConfiguration.IsWorkflowEnabled;
                                    PageService.Add(item);
                                    // Throws a ValidationException for a redirect page that has
                                    // neither a target page nor a URL. The catch below turns it
                                    // into a PageUrl error, and the transaction is disposed
                                    // without a commit.
                                    SaveRedirectSettings(item);
                                    ClearAllDependencies(true);
                                    tran.Commit();
                                    CmsRoute.UpdateRoutes(); // inform only current instance, all other instances will be notified on saving
                                    result = RedirectToAction("Edit", new { id = item.Id });
                                }
                                catch (ValidationException exp)
                                {
                                    ModelState.AddModelError("PageUrl", exp.Message);
                                }
                            }
                        }
                        else
                        {
                            result = RedirectToAction("Index");
                        }
                    }
                    else
                    {
                        // Reached only for URL-bearing pages whose URL failed the pattern check.
                        ModelState.AddModelError("PageUrl", "Page url isn't valid");
                    }
                }
            }

            return result ?? View(new CmsAdminPageModel(model));
        }

        /// <summary>
        /// Loading a page starts an editing session: its stored controls are saved under the
        /// memento key, and the add and delete control actions then work on that copy until the
        /// form is posted.
        /// </summary>
        public virtual ActionResult Edit(int id)
        {
            ViewData["type"] = "Page".ToLower();
            var templateRegionId = 0;
            int.TryParse(Request.QueryString[SelectedRegionId], out templateRegionId);
            ViewBag.CurrentTemplateRegion = templateRegionId;
            var page = PageService.FindOne(id);
            if (page != null)
            {
                page.PageControls.SaveMemento(CreateMementoKey(id));
            }
            // A revision that is not the latest opens in the read-only "View" view instead of the
            // editor, and a missing page redirects to the list.
            return page == null ? (ActionResult)RedirectToAction("Index")
                                : !page.IsLatestRevision.GetValueOrDefault(false) ? View("View", new CmsAdminPageModel(page, templateRegionId))
                                : View(new CmsAdminPageModel(page, templateRegionId));
        }

        /// <summary>
        /// Input validation is switched off because control content posted from the editors
        /// contains HTML.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public virtual ActionResult Edit(CmsAdminPageModel model)
        {
            ActionResult result = null;
            CmsPage editedPage = null;
            var workingPage = PageService.FindOne(model.Id);


            // The make-new-revision button skips every other check and promotes the loaded
            // revision.
            if (!string.IsNullOrEmpty(model.MakeNewRevision))
            {
                result = MakeNewRevision(workingPage);
            }
            else
            {
                CheckIfSomeoneElseEditedThePage(model);
                // The PageKey check runs only if the concurrency check added no error, so at most
                // one confirmation prompt is shown at a time.
                if (ModelState.IsValid)
                {
                    CheckAvailablePageKeyOtherPages(model);
                }
                if (ModelState.IsValid)
                {
                    var templateRegionId = 0;
                    if (workingPage != null)
                    {
                        // A posted workflow value starts the workflow instead of saving the form.
                        if (!string.IsNullOrEmpty(model.Workflow))
                        {
                            result = StartWorkflow(model, workingPage);
                        }
                        else
                        {
                            // The current region is taken from the referring editor URL. The
                            // replacement parse succeeds only when the query is exactly
                            // "?region=N", e.g. "?region=4" gives 4; any other query leaves 0.
                            var referrerQuery = Request.UrlReferrer != null ? Request.UrlReferrer.Query : String.Empty;
                            var match = _pageControlRegionRegex.Match(referrerQuery);
                            if (match.Success)
                            {
                                int.TryParse(referrerQuery.Replace(String.Format("?{0}=", SelectedRegionId), String.Empty), out templateRegionId);
                            }
                            // When no region was found, the first region of the template is used,
                            // or 0 when the template has none.
                            if (templateRegionId == 0)
                            {
                                templateRegionId = workingPage.Template.TemplateRegions.Any()
                                                                      ? workingPage.Template.TemplateRegions.Select(p => p.Id).FirstOrDefault()
                                                                      : 0;
                            }

                            // The comparison uses the submitted URL before the leading slash is
                            // added, so a submitted "about" against a stored "/about" counts as
                            // changed and clears routes.
                            var urlChanged = !workingPage.PageUrl.Equals(model.PageUrl, StringComparison.Ordinal);

                            model.UseFileCache = false;
                            var updatedPage = model.ConvertToPage(true);
                            if (updatedPage.IsUrlRequired)
                            {
                                model.PageUrl = CreatePageUrlFromModel(model.PageUrl);
                            }
                            else
                            {
                                model.PageUrl = "";
                            }
                            // The saved revision keeps the public page id and the original creator
                            // and creation date of the revision it replaces.
                            editedPage = updatedPage;
                            editedPage.PublicPageId = workingPage.PublicPageId;
                            editedPage.CreatedBy = workingPage.CreatedBy;
                            editedPage.DateCreated = workingPage.DateCreated;
                            // Preview renders the posted state in memory and saves nothing.
                            if (!string.IsNullOrEmpty(model.Preview))
                            {
                                result = LivePreview(editedPage, workingPage);
                            }
                            else
                            {
                                using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>().With<CmsEntityMeta>().With<CmsEntityMetaInformation>().With<CmsEntityMetaField>().With<CmsEntityMetaFieldLink>())
                                {
                                    try
                                    {
                                        // With workflow on, a saved edit stays unpublished and
                                        // incomplete until the workflow completes it.
                                        if (CmsConfiguration.IsWorkflowEnabled)
                                        {
                                            editedPage.IsPublished = false;
                                            editedPage.IsLatestCompletedRevision = false;
                                        }
                                        PageService.Save(editedPage);
                                        // The page is reloaded after saving so the following steps
                                        // work on the stored revision and its new id.
                                        editedPage = PageService.FindOne(editedPage.Id);
                                        if (updatedPage.BehaviourPageType == CmsPageBehaviourTypeKind.Redirect)
                                        {
                                            editedPage.RedirectSetting = updatedPage.RedirectSetting;
                                            SaveRedirectSettings(editedPage);
                                        }
                                        // Controls are written only when the template is
                                        // unchanged; after a template change they are remapped by
                                        // ChangeTemplateRegions once the transaction has finished.
                                        if (workingPage.TemplateId == model.TemplateId)
                                        {
                                            SavePageControls(templateRegionId, editedPage, model.Id);
                                        }
                                        ChangeLocation(model, editedPage);
                                        // The location move runs before the reparenting, and both
                                        // act on the newly saved revision.
                                        ChangeParent(model, editedPage, workingPage);
                                        if (model.Metas != null)
                                        {
                                            foreach (var meta in model.Metas)
                                            {
                                                // Each meta value is stored with the CLR type named
                                                // in the form, resolved through Type.GetType.
                                                editedPage.SetMetaValue(meta.Name, meta.Value, Type.GetType(meta.Type), true);
                                            }
                                        }
                                        ClearAllDependencies(urlChanged);
                                        tran.Commit();
                                        CmsRoute.UpdateRoutes(); // inform only current instance, all other instances will be notified on saving
                                    }
                                    catch (ValidationException exp)
                                    {
                                        // Validation failures return status 500 with the message
                                        // as the body, for the script that posted the form, and
                                        // the transaction is disposed without a commit.
                                        Response.StatusCode = 500;
                                        return Content(exp.Message, "text/html", Encoding.UTF8);
                                    }
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(model.Apply))
                        {
                            // Ajax callers get the editor URL as plain text, pointing at the
                            // template's first region when it has regions, instead of a redirect.
                            if (Request.IsAjaxRequest())
                            {
                                result = editedPage.Template.HasRegions
                                    ? Content(String.Format("/admin/cmspage/edit/{0}?region={1}", editedPage.Id, editedPage.Template.TemplateRegions.First().Id))
                                    : Content(String.Format("/admin/cmspage/edit/{0}", editedPage.Id));
                            }
                            else
                            {
                                result = RedirectToAction("Edit", new { id = editedPage.Id, region = templateRegionId });
                            }
                        }
                    }
                    // When the template changed, the controls are moved from the old revision's
                    // regions to the new one, but never for a preview.
                    if (workingPage.TemplateId != model.TemplateId && editedPage != null && string.IsNullOrEmpty(model.Preview))
                    {
                        PageControlService.ChangeTemplateRegions(workingPage.Id, editedPage.Id);
                    }
                }
                else
                {
                    // Collects every ModelState error: the messages of one field are joined with
                    // spaces, and different fields are separated by a newline. The text is
                    // returned with status 500 for the posting script.
                    var errorMessage = ModelState.Select(p => p.Value)
                                           .Where(p => p.Errors.Any())
                                           .Select(p => p.Errors.Select(q => q.ErrorMessage)
                                               .Aggregate((working, next) => String.Format("{0} {1}", working, next)))
                                           .Aggregate((working, next) => String.Format("{0} {1} {2}", working, Environment.NewLine, next));
                    Response.StatusCode = 500;
                    result = Content(errorMessage, "text/html", Encoding.UTF8);
                }
            }
            // Paths that set no result, such as a save without Apply or a successful
            // MakeNewRevision, go to the page list.
            return result ?? RedirectToAction("Index");
        }

        protected void ChangeParent(CmsAdminPageModel model, CmsPage editedPage, CmsPage workingPage)
        {
            // The parent is changed only when a positive ParentPageId was posted and it differs
            // from the working page's parent; null, 0 or the same parent id leave the page in
            // place.
            var parentPageIdChanged = !(!(model.ParentPageId > 0 && model.ParentPageId.HasValue) || model.ParentPageId == workingPage.ParentPageId); ;
            if (parentPageIdChanged)
            {
                PageService.ReparentPage(editedPage.Id, model.ParentPageId.Value);
            }
        }

        /// <summary>
        /// A positive PageLocation other than the page's own posted id moves the saved revision to
        /// that location.
        /// </summary>
        protected void ChangeLocation(CmsAdminPageModel model, CmsPage editedPage)
        {
            if (model.PageLocation > 0 && model.Id != model.PageLocation)
            {
                PageService.MovePage(editedPage.Id, model.PageLocation);
            }
        }

        /// <summary>
        /// Parses the form against the control list saved under the old revision's id. It then
        /// removes the new revision's stored controls, only those in the given region when the
        /// region id is positive, otherwise all of them, and adds the parsed controls back.
        /// </summary>
        protected void SavePageControls(int templateRegionId, CmsPage editedPage, int oldPageId)
        {
            var pageControls = ParsePageControls(editedPage, HttpContext.Request.Form, oldPageId);
            var regionPageControls = templateRegionId > 0
                                         ? editedPage.PageControls.Where(p => p.TemplateRegionId == templateRegionId)
                                         : editedPage.PageControls;
            if (regionPageControls.Any())
            {
                foreach (var pageControl in regionPageControls)
                {
                    PageControlService.Remove(pageControl);
                }
            }
            // Each control type is sent to its own service call. MvcPartial, MvcAction and
            // ContentModule all go through AddPagePartialControl with their packed view and model
            // values, and types not listed here are not written.
            foreach (var pageControl in pageControls)
            {
                if (pageControl.CommonPageControlType == Domain.PageControlTypeKind.Content)
                {
                    PageControlService.AddPageContent(editedPage.Id, pageControl, CmsConfiguration.IsWorkflowEnabled);
                }
                else if (pageControl.CommonPageControlType == Domain.PageControlTypeKind.Snippet)
                {
                    PageControlService.AddPageSnippet(editedPage.Id, pageControl, CmsConfiguration.IsWorkflowEnabled);
                }
                else if (pageControl.CommonPageControlType == Domain.PageControlTypeKind.MvcPartial)
                {
                    PageControlService.AddPagePartialControl(editedPage.Id, pageControl.TemplateRegionId, pageControl.PageControlViewValue, pageControl.PageControlModelValue, CmsConfiguration.IsWorkflowEnabled, pageControl.PageControlOrder, pageControl.CommonPageControlType);
                }
                else if (pageControl.CommonPageControlType == Domain.PageControlTypeKind.MvcAction || pageControl.CommonPageControlType == Domain.PageControlTypeKind.ContentModule)
                {
                    PageControlService.AddPagePartialControl(editedPage.Id, pageControl.TemplateRegionId, pageControl.PageControlViewValue, pageControl.PageControlModelValue, CmsConfiguration.IsWorkflowEnabled, pageControl.PageControlOrder, pageControl.CommonPageControlType);
                }
                else if (pageControl.CommonPageControlType == Domain.PageControlTypeKind.ModulePart)
                {
                    PageControlService.AddModule(editedPage.Id, pageControl, CmsConfiguration.IsWorkflowEnabled);
                }

            }
        }

        /// <summary>
        /// Builds the preview from the posted form without saving. The parsed controls replace the
        /// RegionControls of each region that has at least one of them, while regions without
        /// parsed controls keep what the template already holds.
        /// </summary>
        protected virtual ActionResult LivePreview(CmsPage editedPage, CmsPage workingPage)
        {
            var currentPageControls = ParsePageControls(workingPage, HttpContext.Request.Form, workingPage.Id);
            CmsContext.ContextPage = editedPage;
            var templateType = editedPage.Template;
            var templateRegions = templateType.TemplateRegions;
            foreach (var region in templateRegions)
            {
                if (currentPageControls.Any(p => p.TemplateRegionId == region.Id))
                {
                    region.RegionControls = currentPageControls.Where(p => p.TemplateRegionId == region.Id).ToList();
                }
            }
            // IsForPreview marks the result as a preview render; ViewData and TempData are passed
            // on so the template sees the controller's data.
            var result = new CmsViewResult
            { 
                IsForPreview = true,
                TemplateType = templateType.TemplateType,
                ViewName = editedPage.PageName,
                MasterName = templateType.TemplateUrl,
                ViewData = this.ViewData,
                TempData = this.TempData
            };
            return result;
        }

        /// <summary>
        /// Applies only to redirect pages. It requires either a target public page id or a URL and
        /// stores the settings as the "cmsRedirectProperty" meta value. The ValidationException it
        /// throws is caught by Add and Edit.
        /// </summary>
        protected static void SaveRedirectSettings(CmsPage page)
        {
            if (page.BehaviourPageType == CmsPageBehaviourTypeKind.Redirect)
            {
                if (!page.RedirectSetting.PublicPageIdToRedirect.HasValue && String.IsNullOrEmpty(page.RedirectSetting.UrlToRedirect))
                {
                    throw new ValidationException("Please either enter Url to redirect or select page");
                }
                page.SetMetaValue<CmsRedirectPageSetting>("cmsRedirectProperty", page.RedirectSetting, true);
            }
        }

        /// <summary>
        /// The transition is done by the base overload. The notification email goes out only when
        /// requested, when a user is assigned, and when that user's information includes a
        /// logged-in user. It contains an absolute link to WorkflowPreview built with the current
        /// request scheme.
        /// </summary>
        protected virtual ActionResult StartWorkflow(CmsAdminPageModel model, CmsPage workingPage)
        {
            var result = StartWorkflow(workingPage, model.DateApprovalDeadline, model.DateReviewDeadline,
                            model.WorkflowTransitionId, model.WorkflowNotes, model.AssignedUser);
            if (model.SendNotification && model.AssignedUser.HasValue)
            {
                var userInformation = UserInformationService.GetUserInformationForManagement(model.AssignedUser.Value);
                if (userInformation != null && userInformation.LoggedInUser != null)
                {
                    EmailService.Send(new CmsEntitySentForApprovalEmail(new
                    {
                        UserEmail = userInformation.LoggedInUser.UserEmail,
                        UserName = userInformation.LoggedInUser.UserName,
                        Url = Url.Action("workflowpreview", "cmspage", new { id = model.Id }, Request.Url.Scheme)
                    }));
                }
            }
            return result;
        }

        /// <summary>
        /// Make a new revision of page. It is published and the Publish of the old revision is removed
        /// </summary>
        /// <param name="workingPage"></param>
        /// <returns></returns>
        protected virtual ActionResult MakeNewRevision(CmsPage workingPage)
        {
            // Marks the loaded revision as the latest and, without workflow, as the completed one;
            // with workflow it is left unpublished and incomplete. Returns null on success, so
            // Edit redirects to the list, and a 500 message on a validation failure. Route
            // dependencies are cleared after the transaction whatever its outcome.
            ActionResult result = null;
            using (var tran = new BusinessServiceTransaction<CmsPage>())
            {
                try
                {
                    workingPage.IsLatestRevision = true;
                    workingPage.IsLatestCompletedRevision = true;
                    if (CmsConfiguration.IsWorkflowEnabled)
                    {
                        workingPage.IsPublished = false;
                        workingPage.IsLatestCompletedRevision = false;
                    }
                    PageService.Save(workingPage);
                    tran.Commit();
                }
                catch (ValidationException exp)
                {
                    Response.StatusCode = 500;
                    result = Content(exp.Message, "text/html", Encoding.UTF8);
                }
            }
            ClearAllDependencies(true);
            return result;
        }

        /// <summary>
        /// Page view
        /// </summary>
        /// <param name="id">Id of the page</param>
        /// <param name="latestRevisionId">id of the last revision</param>
        /// <returns></returns>
        public virtual ActionResult View(int id, int latestRevisionId)
        {
            // Shows a revision read-only; latestRevisionId is passed on as LatestPageId so the
            // view can relate it to the current revision.
            ViewData["type"] = "Page".ToLower();
            var templateRegionId = 0;
            int.TryParse(Request.QueryString[SelectedRegionId], out templateRegionId);
            ViewBag.CurrentTemplateRegion = templateRegionId;
            var page = PageService.FindOne(id);
            return page == null ? (ActionResult)RedirectToAction("Index") : View(new CmsAdminPageModel(page, templateRegionId) { LatestPageId = latestRevisionId });
        }

        /// <summary>
        /// Page duplication
        /// </summary>
        /// <param name="id">Page id</param>
        /// <returns></returns>
        public virtual ActionResult Copy(int id)
        {
            // A null copy, for example for an unknown id, goes back to the list; otherwise routes
            // are cleared because the copy adds a page, and the copy opens in the editor.
            var newPage = PageService.Copy(id);
            if (newPage == null)
                return RedirectToAction("Index");
            ClearAllDependencies(true);
            return RedirectToAction("Edit", new { id = newPage.Id });
        }

        /// <summary>
        /// Returns a partial view for the workflow email link, and an empty response instead of a
        /// redirect when the page is missing.
        /// </summary>
        public virtual ActionResult WorkflowPreview(int id)
        {
            ViewData["type"] = "Page".ToLower();
            var templateRegionId = 0;
            int.TryParse(Request.QueryString[SelectedRegionId], out templateRegionId);
            ViewBag.CurrentTemplateRegion = templateRegionId;
            var page = PageService.FindOne(id);
            return page == null ? (ActionResult)new EmptyResult() : PartialView(new CmsAdminPageModel(page, templateRegionId));
        }

        /// <summary>
        /// Preview page action
        /// </summary>
        /// <param name="id">Page id</param>
        /// <returns></returns>
        public virtual ActionResult Preview(int id)
        {
            // Ids of 0 or less and pages not returned by PreviewPage produce an empty response;
            // otherwise the context page is set, as in LivePreview, before the view result is
            // built.
            ActionResult result = null;
            if (id > 0)
            {
                var page = PageService.PreviewPage(id);
                if (page != null)
                {
                    CmsContext.ContextPage = page;
                    result = new CmsViewResult
                    {
                        TemplateType = page.Template.TemplateType,
                        ViewName = page.PageName,
                        MasterName = page.Template.TemplateUrl,
                        ViewData = this.ViewData,
                        TempData = this.TempData
                    };
                }
            }
            return result ?? (ActionResult)new EmptyResult();
        }

        /// <summary>
        /// Page controls
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="templateRegionId"></param>
        /// <param name="editable"></param>
        /// <returns></returns>
        public virtual ActionResult PageControls(int pageId, int templateRegionId, bool? editable)
        {
            // Lists the controls stored with the page for one region, not the saved control list,
            // and returns an empty list for a missing page. Editable defaults to true.
            ViewBag.Editable = editable.GetValueOrDefault(true);
            var page = PageService.FindOne(pageId);
            var controls = page != null ? page.PageControls.Where(p => p.TemplateRegionId == templateRegionId) : null;
            return PartialView(controls ?? new List<CmsPageControl>());
        }

        /// <summary>
        /// Add page content control
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="templateRegionId"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual ActionResult AddContent(int pageId, int templateRegionId)
        {
            // The new control is returned already rendered. Move-down is always false because the
            // control is added after all existing ones.
            ActionResult result = null;
            var renderMoveUp = false;
            var pageControl = CreatePageControl(PageControlTypeKind.Content, pageId, templateRegionId, null, null, out renderMoveUp);
            if (pageControl != null)
            {
                result = PartialView("PageControlItem", new
                {
                    PageControl = pageControl,
                    RenderMoveUpControl = renderMoveUp,
                    RenderMoveDownControl = false,
                    Editable = true
                }.ToExpando());
            }
            // Setting ViewBag after the partial view result is created still reaches the view,
            // because the result holds the controller's ViewData dictionary and renders later.
            ViewBag.Editable = true;
            return result ?? new EmptyResult();
        }

        /// <summary>
        /// The editor content arrives HTML-encoded and is decoded before it is placed in the editor
        /// partial, which is why request validation is off.
        /// </summary>
        [ValidateInput(enableValidation: false)]
        public ActionResult AddTelerikEditor(String clientId, String name, String content)
        {
            return PartialView("TelerikEditor", new { Content = HttpUtility.HtmlDecode(content), ClientId = clientId, Name = name }.ToExpando());
        }

        /// <summary>
        /// Add module control
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="templateRegionId"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual ActionResult AddContentModule(int pageId, int templateRegionId)
        {
            // Content module controls always point at the RenderContentModule action of
            // CmsContentModule with a ContentModuleModel, and only the packed ViewValue is stored
            // on the control.
            ActionResult result = null;
            var renderMoveUp = false;
            CmsMvcPartialModel model = new CmsMvcPartialModel()
            {
                ActionController = "CmsContentModule",
                ActionName = "RenderContentModule",
                PartialModelType = typeof(ContentModuleModel).FullName,
                PartialAdministrationViewName = "ContentModuleAdmin"
            };
            var pageViewValue = model.MakeItPacked();

            var pageControl = CreatePageControl(PageControlTypeKind.ContentModule, pageId, templateRegionId, null, pageViewValue.ViewValue, out renderMoveUp);
            if (pageControl != null)
            {
                result = PartialView("PageControlItem", new
                {
                    PageControl = pageControl,
                    RenderMoveUpControl = renderMoveUp,
                    RenderMoveDownControl = false,
                    Editable = true
                }.ToExpando());
            }
            ViewBag.Editable = true;
            return result ?? new EmptyResult();
        }

        /// <summary>
        /// Add snippet control
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="templateRegionId"></param>
        /// <param name="contentId"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual ActionResult AddSnippet(int pageId, int templateRegionId, int contentId)
        {
            // A snippet refers to existing content by id. Its body is copied onto the control for
            // display when the content exists, while the id is kept even when it does not.
            ActionResult result = null;
            var renderMoveUp = false;
            var pageControl = CreatePageControl(PageControlTypeKind.Snippet, pageId, templateRegionId, null, null, out renderMoveUp);
            if (pageControl != null)
            {
                pageControl.PageControlContentId = contentId;
                var content = new CmsContentService().FindOne(contentId);
                if (content != null)
                {
                    pageControl.PageControlContent = content.ContentBody;
                }
                result = PartialView("PageControlItem", new
                {
                    PageControl = pageControl,
                    RenderMoveUpControl = renderMoveUp,
                    RenderMoveDownControl = false,
                    Editable = true
                }.ToExpando());
            }
            ViewBag.Editable = true;
            return result ?? new EmptyResult();
        }

        /// <summary>
        /// Add partial control
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual ActionResult AddPartialView(CmsMvcPartialViewModel model)
        {
            // Packs the posted partial view name, admin view name and model type into the
            // control's view value; a null model returns an empty response.
            ActionResult result = null;
            var renderMoveUp = false;
            if (model != null)
            {
                var partialControlModel = new CmsMvcPartialModel();
                partialControlModel.PartialViewName = model.PartialViewName;
                partialControlModel.PartialAdministrationViewName = model.PartialAdministrationViewName;
                partialControlModel.PartialModelType = model.PartialModelType;
                var pageViewValue = partialControlModel.MakeItPacked();

                var pageControl = CreatePageControl(PageControlTypeKind.MvcPartial, model.PageId, model.TemplateRegionId, null, pageViewValue.ViewValue, out renderMoveUp, model.Caption);
                if (pageControl != null)
                {
                    result = PartialView("PageControlItem", new
                    {
                        PageControl = pageControl,
                        RenderMoveUpControl = renderMoveUp,
                        RenderMoveDownControl = false,
                        Editable = true
                    }.ToExpando());
                }
            }
            ViewBag.Editable = true;
            return result ?? new EmptyResult();
        }

        /// <summary>
        /// Add action control
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual ActionResult AddActionView(CmsMvcPartialViewModel model)
        {
            // Like AddPartialView, but packs a controller and action name instead of a view name,
            // producing an MvcAction control.
            ActionResult result = null;
            var renderMoveUp = false;
            if (model != null)
            {
                var partialControlModel = new CmsMvcPartialModel();
                partialControlModel.ActionController = model.ActionController;
                partialControlModel.ActionName = model.ActionName;
                partialControlModel.PartialModelType = model.PartialModelType;
                var pageViewValue = partialControlModel.MakeItPacked();

                var pageControl = CreatePageControl(PageControlTypeKind.MvcAction, model.PageId, model.TemplateRegionId, null, pageViewValue.ViewValue, out renderMoveUp, model.Caption);
                if (pageControl != null)
                {
                    result = PartialView("PageControlItem", new
                    {
                        PageControl = pageControl,
                        RenderMoveUpControl = renderMoveUp,
                        RenderMoveDownControl = false,
                        Editable = true
                    }.ToExpando());
                }
            }
            ViewBag.Editable = true;
            return result ?? new EmptyResult();
        }

        /// <summary>
        /// Add module control
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="pageId"></param>
        /// <param name="templateRegionId"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        [HttpPost]
        public virtual ActionResult AddModule(int moduleId, int pageId, int templateRegionId, String caption)
        {
            // Module controls carry the module id directly and no packed view value.
            ActionResult result = null;
            var renderMoveUp = false;
            var pageControl = CreatePageControl(PageControlTypeKind.ModulePart, pageId, templateRegionId, moduleId, null, out renderMoveUp, caption);
            if (pageControl != null)
            {
                result = PartialView("PageControlItem", new
                {
                    PageControl = pageControl,
                    RenderMoveUpControl = renderMoveUp,
                    RenderMoveDownControl = false,
                    Editable = true
                }.ToExpando());
            }
            ViewBag.Editable = true;
            return result ?? new EmptyResult();
        }

        /// <summary>
        /// LatestPageId is set to the requested id itself.
        /// </summary>
        public virtual ActionResult PageHistory(int id)
        {
            var page = PageService.FindOne(id);
            return page == null ? (ActionResult)RedirectToAction("Index") : View(new CmsAdminPageModel(page) { LatestPageId = id });
        }

        /// <summary>
        /// Rendering child pages
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual ActionResult GetChildren(int id)
        {
            // Loads one level of child pages for the tree grid and records the node as open in
            // PageTreeHistory.Current; an unknown page gives an empty response.
            ActionResult result = null;
            var page = PageService.FindOne(id);
            if (page != null)
            {
                var childPages = PageService.GetChildPages(page.Id, false, 1);
                result = PartialView("PageGrid", new { Content = childPages, ShowArrows = false }.ToExpando());
                PageTreeHistory.Current.Open(page.Id);
            }
            return result ?? new EmptyResult();
        }

        /// <summary>
        /// Records the open or closed state of a tree node and answers "1" as an acknowledgement.
        /// </summary>
        public ActionResult ChangePageTree(int pageId, bool isOpen)
        {
            if (isOpen)
            {
                PageTreeHistory.Current.Open(pageId);
            }
            else
            {
                PageTreeHistory.Current.Close(pageId, false);
            }
            return Content("1");
        }


        /// <summary>
        /// Page move action
        /// </summary>
        /// <param name="id">Current page id</param>
        /// <param name="moveToId">Target page id</param>
        /// <returns></returns>
        public virtual ActionResult Move(int id, int moveToId)
        {
            // Moves the page through the service and redirects to the list without clearing route
            // dependencies.
            PageService.MovePage(id, moveToId);
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Delete page control
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="templateRegionId"></param>
        /// <param name="pageControlId"></param>
        /// <returns></returns>
        [HttpDelete]
        public virtual ActionResult DeletePageControl(int pageId, int templateRegionId, int pageControlId)
        {
            // Removes the control only from the saved control list; the stored page changes when
            // the edit form is posted. The response reports how many controls remain in the
            // region, even when the id was not found.
            ActionResult result = null;
            var editedPage = PageService.FindOne(pageId);
            if (editedPage != null)
            {
                var pageControls = (editedPage.PageControls.RestoreMemento(CreateMementoKey(pageId)) ?? new List<CmsPageControl>()) as IList<CmsPageControl>;
                var deletedPageControl = pageControls.FirstOrDefault(p => p.Id == pageControlId);
                if (deletedPageControl != null)
                {
                    pageControls.Remove(deletedPageControl);
                    editedPage.PageControls = pageControls;
                    editedPage.PageControls.SaveMemento(CreateMementoKey(pageId));
                }
                var regionPageControls = pageControls.Count(p => p.TemplateRegionId == templateRegionId);
                result = Json(new { Success = 1, Controls = regionPageControls });
            }

            // Success 0 signals that the page does not exist.
            return result ?? Json(new { Success = 0, Controls = 0 });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Query string keys for the selected page and template region, shared by the actions that
        /// read them and the redirects that build them.
        /// </summary>
        public const String SelectedPageId = "page";
        public const String SelectedRegionId = "region";

        #endregion

        #region Private fields

        /// <summary>
        /// Pattern that URL-bearing pages must match in Add before the URL is normalised.
        /// </summary>
        private static Regex _pageUrlRegex = new Regex(@"/($|[0-9a-zA-Z])([-.\w]*[0-9a-zA-Z])*(:(0-9)*)*(\/?)([a-zA-Z0-9\-\.\?\,\'\/\\\+&amp;%\$#_]*)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Detects a region parameter in the referring editor URL during Edit; the region number
        /// itself is read separately.
        /// </summary>
        private static Regex _pageControlRegionRegex = new Regex(@"/?region=([0-9]*)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Backing fields for the lazily created service properties; each is created at most once
        /// per controller instance.
        /// </summary>
        private CmsPageService m_pageService;
        private CmsPageControlService m_pageControlService;
        private CmsTemplateService m_templateService;

        #endregion

        #region Private classes

        /// <summary>
        /// Holds the posted fields of one control, keyed by field name. The indexer returns null
        /// for a field that was not posted, which the IsNullOrEmpty checks in ParsePageControls
        /// treat as absent.
        /// </summary>
        private class PageControlElement : NameValueCollection
        {
            public PageControlElement(int pageControlId)
            {
                Id = pageControlId;
            }

            public int Id { get; private set; }
        }
        #endregion

        /// <summary>
        /// Answers with "1" and does no other work.
        /// </summary>
        public ActionResult Reconnect()
        {
            return Content("1");
        }
    }
}
