namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
#if !SILVERLIGHT
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;

    using BizFacade.Services;
    using Domain;
    using Domain.Bases;
    using Models;
    using Web.ApplicationRuntime;
    using Lannorex.DomainFramework.Common.Locator;

    public class CmsWorkflowController : CmsAdminController
    {
        #region Services

        private CmsEntityRevisionService<CmsPage> _pageRevisionService;

        protected virtual CmsEntityRevisionService<CmsPage> PageService
        {
            get
            {
                if (this._pageRevisionService == null)
                {
                    this._pageRevisionService = new CmsPageService();
                }

                return this._pageRevisionService;
            }

            set
            {
                this._pageRevisionService = value;
            }
        }

        #endregion

        #region Usual Actions

         public virtual ActionResult Index()
        {
            var ds = new List<CmsDashboard>
            {
                new CmsDashboard
                    {
                        DashboardName = "Draft items", LoadUrl = "/admin/cmsworkflow/draftworkflowgrid", Width = 640
                    },
                new CmsDashboard
                    {
                        DashboardName = "Active items", LoadUrl = "/admin/cmsworkflow/activeworkflowgrid", Width = 940
                    },
                new CmsDashboard
                    {
                        DashboardName = "Approved items", LoadUrl = "/admin/cmsworkflow/approvedworkflowgrid", Width = 640
                    }
            };
            return View(ds);
        }

        #region Partial

         public virtual ActionResult DraftWorkflowGrid()
        {
            var drafts = this.PageService.FindAllDraftRevisions(SiteAwareCategory.Site);
            var db = drafts != null && drafts.Any()
                         ? drafts.Select(p => new CmsAdminWorkflowDraftModel
                             {
                                 Id = p.Id,
                                 EntityType = p.TypeParameter,
                                 Title = p.PageName
                             })
                         : new List<CmsAdminWorkflowDraftModel>();

            return PartialView(db);
        }

         public virtual ActionResult ActiveWorkflowGrid()
        {
            var actives = this.PageService.FindAllActiveRevisions(SiteAwareCategory.Site);
            var ab = actives != null && actives.Any()
                         ? actives.Select(p => new CmsAdminWorkflowActiveModel
                             {
                                 Id = p.Id,
                                 EntityType = p.TypeParameter,
                                 Title = p.PageName,
                                 ApprovalDate = p.Workflow.ApproveDateDeadline,
                                 Cycle = p.Workflow.Cycle,
                                 State = p.Workflow.LatestWorkflowState.WorkflowState,
                                 Status = ((WorkflowStatus)p.Workflow.LatestWorkflowState.WorkflowState).ToString(),
                                 UserGroupId = p.Workflow.LatestWorkflowState.UserGroupId,
                                 UserId = p.Workflow.LatestWorkflowState.UserId,
                                 UserGroup = p.Workflow.LatestWorkflowState.AssignedUserGroup,
                                 User = p.Workflow.LatestWorkflowState.AssignedUser
                             })
                          : new List<CmsAdminWorkflowActiveModel>();

            return PartialView(ab);
        }

         public virtual ActionResult ApprovedWorkflowGrid()
        {
            var approves = this.PageService.FindAllApprovedRevisions(SiteAwareCategory.Site);
            var ap = approves != null && approves.Any()
                         ? approves.Select(p => new CmsAdminWorkflowApprovedModel
                             {
                                 Id = p.Id,
                                 EntityType = p.TypeParameter,
                                 Title = p.PageName
                             })
                         : new List<CmsAdminWorkflowApprovedModel>();

            return PartialView(ap);
        }

        #endregion

        #region Workflow methods
        [HttpPost]
         public virtual ActionResult StartWorkflow(IEnumerable<CmsAdminWorkflowDraftModel> entities)
         {
             foreach (var entity in entities)
             {
                 var cmsEntityRevisionService = DependencyServiceLocator.Current.GetInstance<ICmsEntityRevisionService>(entity.EntityType);
                 cmsEntityRevisionService.StartWorkflow(entity.Id, null, null);
             }
             return this.Json(0);
         }

        [HttpPost]
        public virtual ActionResult MassDelete(IEnumerable<CmsAdminWorkflowDraftModel> entities)
        {
            foreach (var entity in entities)
            {
                var cmsEntityRevisionService = DependencyServiceLocator.Current.GetInstance<ICmsEntityRevisionService>(entity.EntityType);
                cmsEntityRevisionService.Remove(entity.Id);
            }

            CmsRoute.ClearByDependency();
            return this.Json(0);
        }

        [HttpPost]
        public virtual ActionResult Withdraw(IEnumerable<CmsAdminWorkflowDraftModel> entities)
         {
             foreach (var entity in entities)
             {
                 var cmsEntityRevisionService = DependencyServiceLocator.Current.GetInstance<ICmsEntityRevisionService>(entity.EntityType);
                 cmsEntityRevisionService.Withdraw(entity.Id);
             }

             CmsRoute.ClearByDependency();
             return this.Json(0);
         }
        #endregion

        #endregion
    }
#endif
}
