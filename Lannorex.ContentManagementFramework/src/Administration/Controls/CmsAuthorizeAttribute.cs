/*
 * Limits controllers or actions to logged-in users in the "Administration access" group and, if
 * UserGroups is set, to those in at least one listed group. AuthorizeCore resolves the current
 * user and the membership service through the service locator. It also records whether the refusal
 * came from the group list. HandleUnauthorizedRequest reads that flag to choose between the
 * standard MVC unauthorized handling and a redirect to a no-rights page, so it relies on
 * AuthorizeCore having run first.
 */
using System;
using System.Web;
using System.Linq;
using System.Web.Mvc;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;


namespace Lannorex.ContentManagementFramework.Administration.Controls
{
    /// <summary>
    /// Атрибут для авторизации по группам
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class CmsAuthorizeAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// This is true only when the user passed the administration check but matched none of the
        /// UserGroups.
        /// </summary>
        private bool _shouldRedirectToNoRightsPage;

        /// <summary>
        /// This is a comma-separated list with empty entries dropped, such as "Developers,Editors".
        /// </summary>
        public string UserGroups { get; set; }

        /// <summary>
        /// When null, "/admin/cmsaccount/userhasnorights" is used.
        /// </summary>
        public string RedirectNoRightUrl { get; set; }

        public CmsAuthorizeAttribute()
        {
            _shouldRedirectToNoRightsPage = false;
        }

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            Guard.ArgumentNotNull(httpContext, "httpContext");
            bool authored = false;
            // The flag is reset on every call so that an earlier refusal does not carry over.
            _shouldRedirectToNoRightsPage = false;

            CmsUser user = ((ICmsContext)DependencyServiceLocator.Current.GetInstance<ICmsContext>()).ContextUser;
            // Null and anonymous users fail with the flag left false, so they get the standard
            // unauthorized handling.
            if (user != null && !(user is CmsAnonimousUser))
            {
                var membershipService = ((IMembershipService)DependencyServiceLocator.Current
                  .GetInstance<IMembershipService>());
                authored =
                  membershipService.IsUserInGroup(user.LoginName,
                    "Administration access");

                // если указаны группы и пользователь имеет доступ, то определяем вхдходит ли пользователь в 
                // одну из указанных групп
                if (authored && !string.IsNullOrWhiteSpace(UserGroups))
                {
                    var groups = UserGroups.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // One matching group is enough: with "Developers,Editors", a user only in
                    // Editors passes. A value such as "," leaves no groups, so Any is false and
                    // access is denied.
                    authored = groups.Any(p => membershipService.IsUserInGroup(user.LoginName, p));
                    _shouldRedirectToNoRightsPage = !authored;
                }
            }
            else
            {
                authored = false;
            }

            return authored;
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            if(!_shouldRedirectToNoRightsPage)
            {
                base.HandleUnauthorizedRequest(filterContext);
                return;
            }

            // The no-rights redirect keeps TempData across the redirect.
            filterContext.Result = new HttpCmsUserHasNoRightsResult(RedirectNoRightUrl ?? "/admin/cmsaccount/userhasnorights");
        }
    }
}
