using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Administration.Controllers;

namespace Lannorex.ContentManagementFramework.Administration.Controls
{
    public class FirstLoginActionFilterAttribute : ActionFilterAttribute
    {
        public const string FirstLoginFilterKey = "FirstLoginFilterKey";

        /// <summary>
        /// Called by the ASP.NET MVC framework before the action method executes.
        /// </summary>
        /// <param name="filterContext">The filter context.</param>
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            CmsUser user = ((ICmsContext)DependencyServiceLocator.Current
                .GetInstance<ICmsContext>()).ContextUser;

            // Every action is blocked until the initial password is changed; the
            // ForcedPasswordChange action needs no filter of its own, or the redirect would loop.
            if(user != null && !(user is CmsAnonimousUser) && user.HasInitialPassword)
            {
                // page carries the user's id and returnUrl the requested path, so the user can be
                // sent back once the password is changed.
                RouteValueDictionary data = new RouteValueDictionary(new
                                                                         {
                                                                             page = user.Id,
                                                                             returnUrl = filterContext.HttpContext.Request.Path
                                                                         });
                data["action"] = "ForcedPasswordChange";
                data["controller"] = "CmsAccount";
                // This marker in TempData shows the target action that the request came through
                // this filter.
                filterContext.Controller.TempData[FirstLoginFilterKey] = new object();
                filterContext.Result = new RedirectToRouteResult(data);
            }
            else
            {
                base.OnActionExecuting(filterContext);
            }
        }
    }
}
