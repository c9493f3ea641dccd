/*
 * Gives controllers one 404 response, used both by actions that call Prepare404View and by
 * requests for actions that do not exist. Ajax requests get the "404Partial" partial view. Other
 * requests outside the administration area get the CMS page stored at "/404" if one exists,
 * otherwise the plain "404" view.
 */
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Класс - контроллер, предоставляющий возможность обработки страниц 404
    /// </summary>
    public abstract class PageNotFoundHandledController : Controller
    {
        protected internal ActionResult Prepare404View()
        {
            // Set first, so every branch below returns with status 404.
            ControllerContext.HttpContext.Response.StatusCode = 404;
            ControllerContext.HttpContext.Response.Status = "404 Not Found";

            ActionResult res = View("404");

            if (!Request.IsAjaxRequest())
            {
                var context = DependencyServiceLocator.Current.GetInstance<ICmsContext>();

                if (!context.IsInAdministrationArea)
                {
                    CmsPage page404 = new CmsPageService().GetPageByUrl("/404");

                    if (page404 != null)
                    {
                        // Makes the 404 page the context page, so later code reading ICmsContext
                        // sees that page.
                        context.ContextPage = page404;

                        res = new CmsViewResult
                        {
                            TemplateType = page404.Template.TemplateType,
                            ViewName = page404.PageName,
                            MasterName = page404.Template.TemplateUrl,
                            ViewData = ViewData,
                            TempData = TempData
                        };
                    }
                }
            }
            else
            {
                res = PartialView("404Partial");
            }

            return res;
        }

        protected override void HandleUnknownAction(string actionName)
        {
            // Executes the 404 result immediately against the current controller context in place
            // of the base behaviour.
            Prepare404View().ExecuteResult(ControllerContext);
        }
    }
}
