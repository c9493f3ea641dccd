/*
 * An ActionResult that redirects to a given URL and keeps TempData alive for the request that
 * follows.
 */
using Lannorex.DomainFramework.Common;
using System.Web;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Administration.Controls
{
    /// <summary>
    /// The redirect to result implementation without session lost
    /// </summary>
    public class HttpCmsUserHasNoRightsResult : ActionResult
    {
        public HttpCmsUserHasNoRightsResult(string redirectUrl)
        {
            // An empty URL is rejected at construction.
            Guard.ArgumentNotEmpty(redirectUrl, "redirectUrl");
            RedirectUrl = redirectUrl;
        }
		
        public string RedirectUrl { get; set; }

        public override void ExecuteResult(ControllerContext context)
        {
            Guard.ArgumentNotNull(context, "context");
            // An application-relative URL such as "~/x" is resolved against the application path.
            var retUrl = UrlHelper.GenerateContentUrl(RedirectUrl, context.HttpContext);
            // Keep retains all TempData entries through the redirect.
            context.Controller.TempData.Keep();
            context.HttpContext.Response.Redirect(retUrl, true);
        }
    }
}
