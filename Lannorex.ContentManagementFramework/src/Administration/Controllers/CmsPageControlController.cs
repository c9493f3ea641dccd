/*
 * Admin MVC controller for page controls. It lists available modules into a partial view for a
 * page and template region, and saves a page control from a posted form along one of three
 * branches. It also moves a control up or down and deletes by id through the base controller. All
 * data work goes through two service instances created in the constructor.
 */
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	public class CmsPageControlController : CmsAdminController<CmsPageControl>
    {
        private readonly CmsPageControlService _pageControlService;
        private readonly CmsModuleService _moduleService;
         
        public CmsPageControlController()
        {
            _pageControlService = new CmsPageControlService();
            _moduleService = new CmsModuleService();
        }

        #region  Actions

        [ChildActionOnly]
        public ActionResult AvailableModules(int pageId, int templateRegionId)
        {
            // Page and region ids ride in ViewBag so the partial view can build its links without
            // another model type.
            ViewBag.PageId = pageId;
            ViewBag.CurrentTemplateRegion = templateRegionId;
            var modules = _moduleService.FindAll();

            // A null result from the service becomes an empty sequence, so the view can always
            // enumerate its model.
            return PartialView(modules ?? Enumerable.Empty<CmsModule>());
        }

        [HttpPost]
        [ValidateInput(false)] //чтобы сохранить html
        public ActionResult Save(FormCollection elements)
        {
            ActionResult result = null;

            if (elements != null)
            {
                int pageControlId;
                // A missing or non-numeric PageControlId skips all work and ends in an EmptyResult
                // rather than JSON.
                if (!string.IsNullOrWhiteSpace(elements["PageControlId"])
                    && int.TryParse(elements["PageControlId"], out pageControlId))
                {
                    var pageControl = _pageControlService.FindOne(pageControlId);

                    if (pageControl != null)
                    {
                        // Branch order matters: a content id wins over ModuleId, and only when
                        // both are blank are partial-control parameters saved. These values use
                        // int.Parse, so a non-numeric value throws instead of falling through.
                        if (!string.IsNullOrWhiteSpace(elements["PageControlContentId"]))
                        {
                            pageControl.PageControlContentId =
                                int.Parse(elements["PageControlContentId"]);

                            //из-за шаблона токенов(@@MY_PARAM, никуда не делся
                            pageControl.PageControlContent = HttpContext.Server.HtmlDecode(elements["PageControlContent"]);
                        }
                        else if (!string.IsNullOrWhiteSpace(elements["ModuleId"]))
                        {
                            pageControl.ModuleId = int.Parse(elements["ModuleId"]);
                            // The whole form is handed over, so the page control itself picks out
                            // its module parameter fields.
                            pageControl.SaveCmsModuleParameters(HttpContext, elements);
                        }
                        else
                        {
                            pageControl.SaveCmsMvcPartialControlParameters(HttpContext, elements);
                        }

                        // The save runs inside a transaction and is committed right after Save
                        // returns.
                        using(var transaction = new BusinessServiceTransaction<CmsPageControl>())
                        {
                            _pageControlService.Save(pageControl);
                            transaction.Commit();
                        }

                        // Json(1) is the success signal; every failed check above leaves result
                        // null.
                        result = Json(1);
                    }
                }
            } 
            
            return result ?? new EmptyResult();
        }

        [HttpPost]
        public ActionResult MoveUp(int pageControlId)
        {
            ActionResult result = null;

            // Non-positive ids are ignored; the boolean passed to Move selects up (true) or down
            // (false).
            if (pageControlId > 0)
            {
                _pageControlService.Move(pageControlId, true);
                result = Json(1);
            }

            return result ?? new EmptyResult();
        }

        [HttpPost]
        public ActionResult MoveDown(int pageControlId)
        {
            ActionResult result = null;

            if (pageControlId > 0)
            {
                _pageControlService.Move(pageControlId, false);
                result = Json(1);
            }

            return result ?? new EmptyResult();
        }

        #endregion

        /// <summary>
        /// Only positive ids reach Remove, and true is returned once Remove returns; zero or
        /// negative ids return false.
        /// </summary>
        protected override bool _Delete(int id)
        {
            var isDeleted = false;

            if (id > 0)
            {
                _pageControlService.Remove(id);
                isDeleted = true;
            }

            return isDeleted;
        }
    }
}
