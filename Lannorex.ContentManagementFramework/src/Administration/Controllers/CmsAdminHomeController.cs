/*
 * Serves the admin home screen: the signed-in user's dashboard, a fixed quick-task panel and a
 * panel of pending revision workflows on other sites. Both services are created for each
 * controller instance, and only the workflow panel uses the revision service. The panel actions
 * return partial views to embed in the home view. The workflow panel falls back to the JSON value
 * 1 when it has nothing to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain.Special;
using NGettext;


namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    public class CmsAdminHomeController : CmsAdminController
    {
        private CmsDashboardService _cmsDashboardService;
        private CmsEntityRevisionServiceFacade _cmsEntityRevisionService;

        public CmsAdminHomeController()
        {
            _cmsDashboardService = new CmsDashboardService();
            _cmsEntityRevisionService = new CmsEntityRevisionServiceFacade();
        }

        public ActionResult Index()
        {
            // The dashboard is looked up by the context user, so each user gets their own
            // dashboard model.
            return View(_cmsDashboardService.FindByUser(CmsContext.ContextUser));
        }

        public ActionResult QuickTaskPanel()
        {
            // Five fixed tasks, shown in list order; the URLs and icons are literal paths, so
            // moving an admin route means editing them here as well.
            List<CmsQuickTaskPanelModel> models = new List<CmsQuickTaskPanelModel>();
            models.AddRange(new[]
            {
                new CmsQuickTaskPanelModel
                {
                    TaskActionUrl = "/admin/cmspage/add",
                    TaskLogo = "/admin/assets/images/360/icons/add-a-page.png",
                    TaskName = "Add a page"
                },
                new CmsQuickTaskPanelModel
                {
                    TaskActionUrl = "/admin/cmsmediacontent/add",
                    TaskLogo = "/admin/assets/images/360/icons/add-a-media.png",
                    TaskName = "Upload media"
                },
                new CmsQuickTaskPanelModel
                {
                    TaskActionUrl = "/admin-custom/news/addnews",
                    TaskLogo = "/admin/assets/images/360/icons/add-news.png",
                    TaskName = "Add news item"
                },
                new CmsQuickTaskPanelModel
                {
                    TaskActionUrl = "/admin-custom/products/add",
                    TaskLogo = "/admin/assets/images/360/icons/add-product.png",
                    TaskName = "Add product"
                },
                new CmsQuickTaskPanelModel
                {
                    TaskActionUrl = "/admin/cmsuser/add",
                    TaskLogo = "/admin/assets/images/360/icons/add-a-user.png",
                    TaskName = "Add a user"
                }
            });

            return PartialView(models);
        }

        public ActionResult SiteWorkflowPanel()
        {
            // With a single site there are no other sites to report, so the action returns the
            // JSON value 1 instead of a view and skips the revision query.
            if (SiteService.FindAll().Count() == 1)
            {
                return Json(1, JsonRequestBehavior.AllowGet);
            }
            // Active revisions from all site groups; only those bound to a site other than the
            // current one are kept and grouped by site.
            var workflows = _cmsEntityRevisionService.FindAllActiveRevisions(Domain.Bases.SiteAwareCategory.AllSiteGroups);
            // ActiveCount counts every revision of a site, and ExpiredCount counts those whose
            // approval deadline is set and earlier than now, so a revision without a deadline
            // never counts as expired. Both counts are repeated for each latest workflow state,
            // ordered by state, and sites are ordered by name. Example: revisions in states A, A
            // and B, with one A past its deadline, give 3/1 for the site, 2/1 for A and 1/0 for B.
            var model = workflows
                    .Where(e => e.Site != null && e.Site.Id != ContextSite.Id)
                    .GroupBy(e => new { SiteId = e.SiteId, SiteName = e.Site != null ? e.Site.SiteName : "All sites" })
                    .Select(group => new CmsSiteWorkflowPanelModel
                        {
                            SiteId = group.Key.SiteId,
                            SiteName = group.Key.SiteName,
                            ActiveCount = group.Count(),
                            ExpiredCount = group.Count(o => o.Workflow.ApproveDateDeadline.HasValue && o.Workflow.ApproveDateDeadline.Value < DateTime.Now),
                            States = new List<CmsSiteWorkflowStateModel>(
                                    group.GroupBy(o => o.Workflow.LatestWorkflowState.WorkflowState)
                                        .Select(stateGroup => new CmsSiteWorkflowStateModel
                                            {
                                                State = stateGroup.Key,
                                                ActiveCount = stateGroup.Count(),
                                                ExpiredCount = stateGroup.Count(o => o.Workflow.ApproveDateDeadline.HasValue && o.Workflow.ApproveDateDeadline.Value < DateTime.Now)
                                            })
                                        .OrderBy(e => e.State))
                        })
                    .OrderBy(e => e.SiteName);
            // When the filter leaves no revisions, the caller gets the same JSON 1 as in a
            // single-site setup.
            return model.Any() ? (ActionResult)PartialView(model) : Json(1, JsonRequestBehavior.AllowGet);
        }
    }
}
