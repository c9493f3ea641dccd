namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    using System;
    using System.Linq;
    using System.Web.Mvc;

    #if !SILVERLIGHT
    using BizFacade.Services;
    using Domain;
    using DomainFramework.Common.Locator;
    using DomainFramework.BusinessService;
    using Models;
    using Telerik.Web.Mvc;
    using Web.MvcPowered;
    using Web.ApplicationRuntime;

    #endif

    #if !SILVERLIGHT
    public class CmsUserGroupController : CmsComplexEntityController<CmsUserGroup>
    {
        private CmsUserGroupService _userGroupService;

        protected override IEntityBusinessService<CmsUserGroup, int> EntityService
        {
            get
            {
                return this.UserGroupService;
            }
        }

        protected virtual CmsUserGroupService UserGroupService
        {
            get
            {
                if (this._userGroupService == null)
                {
                    this._userGroupService = new CmsUserGroupService();
                }

                return this._userGroupService;
            }
        }

        public virtual ActionResult Index(int? pageSize)
        {
            int ps = pageSize ?? this.DefaultPageSize;
            var userGroups = this.UserGroupService.FindAll();

            this.ViewBag.PageSize = ps;
            this.ViewBag.Total = userGroups.Count();

            return this.View(userGroups);
        }

        [GridAction]
        public virtual ActionResult _Index(int? pageSize)
        {
            var userGroups = this.UserGroupService.FindAll();

            return this.View(new GridModel<CmsUserGroup> { Data = userGroups });
        }

        public virtual ActionResult Add()
        {
            return this.View(new CmsUserGroup());
        }

        [HttpPost]
        public virtual ActionResult Add(CmsUserGroup model)
        {
            ActionResult result = null;

            if (model != null)
            {
                if (string.IsNullOrEmpty(model.GroupName))
                {
                    this.ModelState.AddModelError("GroupName", GetText("Please enter group name", "cms_Users"));
                }

                if (this.ModelState.IsValid)
                {
                    using (var transaction = new BusinessServiceTransaction<CmsUserGroup>())
                    {
                        this.MembershipService.CreateUserGroup(model.GroupName, false, model.SiteCategory);

                        transaction.Commit();
                    }

                    result = this.RedirectToAction("Index");
                }
            }

            return result ?? this.View(model);
        }

        public virtual ActionResult Edit(int id)
        {
            ActionResult result = null;

            if (id > 0)
            {
                var userGroup = this.UserGroupService.FindOne(id);

                if (userGroup != null)
                {
                    result = this.PartialView(userGroup);
                }
            }

            return result ?? this.PartialView(new CmsUserGroup());
        }

        [HttpPost]
        public virtual ActionResult Edit(CmsUserGroup model)
        {
            ActionResult result = null;

            this.ViewBag.UserGroupId = model.Id;

            if (string.IsNullOrEmpty(model.GroupName))
            {
                this.ModelState.AddModelError("GroupName", GetText("Please enter user group", "cms_Users"));
            }

            if (this.ModelState.IsValid)
            {
                using (var transaction = new BusinessServiceTransaction<CmsUserGroup>().With<CmsEntityMeta>())
                {
                    this.MembershipService.UpdateUserGroup(model);

                    transaction.Commit();
                }

                result = this.RedirectToAction("Index");
            }

            return result ?? this.View(model);
        }

        public virtual ActionResult UserGroupDetails(CmsUserGroup model)
        {
            ActionResult result = null;

            if (model != null)
            {
                result = this.PartialView(model);
            }

            return result ?? this.PartialView(new CmsUserGroup());
        }

        public virtual ActionResult UserGroupProperties(int id)
        {
            return this.EntityProperty(id);
        }

        public virtual ActionResult UserGroupAnnotationSettings(int id)
        {
            CmsUserGroup userGroup = null;

            if (id > 0)
            {
                userGroup = this.UserGroupService.FindOne(id);
            }

            if (userGroup == null)
            {
                userGroup = new CmsUserGroup();
            }

            var color = userGroup.GetMetaValue<string>("UserGroupColor");
            if (string.IsNullOrWhiteSpace(color))
            {
                color = "#c0d53a";
            }

            return this.PartialView(new { Color = color, UserGroupId = userGroup.Id }.ToExpando());
        }

        [HttpPost]
        public virtual ActionResult UserGroupAnnotationSettings(int userGroupId, string color)
        {
            var userGroup = this.UserGroupService.FindOne(userGroupId);
            if (userGroup != null)
            {
                if (!string.IsNullOrWhiteSpace(color))
                {
                    userGroup.SetMetaValue("UserGroupColor", color, true);
                }
            }

            return this.RedirectToAction("Index");
        }

        public override ActionResult EntityProperty(int id)
        {
            ViewBag.ControllerName = "CmsUserGroup";
            return base.EntityProperty(id);
        }

        protected override bool _Delete(int id)
        {
            var result = false;

            var userGroup = this.UserGroupService.FindOne(id);
            if (userGroup != null)
            {
                this.MembershipService.DeleteUserGroup(userGroup);
                result = true;
            }

            return result;
        }
    }
    #endif
}
