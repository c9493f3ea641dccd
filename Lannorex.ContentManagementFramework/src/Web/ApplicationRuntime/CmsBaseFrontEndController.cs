/*
 * Renders the front-end page resolved for the current request according to its behaviour type.
 * Content pages become a CMS view, and redirect pages become an HTTP redirect. Placeholder pages
 * produce no result, and a missing page produces the base controller's 404 view. A redirect target
 * comes from an explicit URL first, then from a public page id, with "/404" as the last resort.
 */
using System;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.Extensions;
using Lannorex.ContentManagementFramework.Web.MvcPowered;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Базовый класс для реализации Controller для контента на боевом сайте
    /// </summary>
    public class CmsBaseFrontEndController : CmsBaseApplicationController
    {
        public virtual ActionResult Index()
        {
            CmsPage contextPage = this.GetCmsContextPage();

            ActionResult viewResult = null;

            if (contextPage != null)
            {
                switch (contextPage.BehaviourPageType)
                {

                    case CmsPageBehaviourTypeKind.Content:
                        viewResult = CmsView(contextPage);
                        break;
                    // Placeholder pages leave viewResult null, so the action returns null.
                    case CmsPageBehaviourTypeKind.Placeholder:
                        //do nothing   
                        break;
                    case CmsPageBehaviourTypeKind.Redirect:
                        CmsRedirectPageSetting setting = contextPage.RedirectSetting;

                        // Only 301 and 302 settings are processed. A missing setting or any other
                        // redirect type falls through with a null result.
                        if (setting != null && CanProcessRedirectPage(setting))
                        {

                            // The second argument marks the redirect as permanent, which is true
                            // only for Redirect301.
                            viewResult = new RedirectResult(GetUrl(setting),
                                                            setting.Type == PageRedirectKind.Redirect301);
                        }


                        break;
                }
            }
            else
            {
                viewResult = Prepare404View();
            }

            return viewResult;
        }

        private static String GetUrl(CmsRedirectPageSetting setting)
        {
            // Example: UrlToRedirect "/news" wins even when PublicPageIdToRedirect is also set.
            // With an empty URL and id 7, the URL comes from CmsUrlManager for public page 7.
            if (!String.IsNullOrEmpty(setting.UrlToRedirect))
            {
                return setting.UrlToRedirect;
            }

            if (setting.PublicPageIdToRedirect != null)
            {
                return CmsUrlManager.GetUrlByPagePublicId(setting.PublicPageIdToRedirect.Value);
            }

            // This is the same URL that Prepare404View looks up for the CMS 404 page.
            return "/404";
        }

        private static bool CanProcessRedirectPage(CmsRedirectPageSetting setting)
        {
            return setting.Type == PageRedirectKind.Redirect301 ||
                   setting.Type == PageRedirectKind.Redirect302;
        }

        protected virtual CmsViewResult CmsView(CmsPage contextPage)
        {
            // Requires contextPage.Template to be set. The page name is used as the view, and the
            // template URL is used as the master.
            return new CmsViewResult
                {
                    TemplateType = contextPage.Template.TemplateType,
                    ViewName = contextPage.PageName,
                    MasterName = contextPage.Template.TemplateUrl,
                    ViewData = ViewData,
                    TempData = TempData
                };
        }
    }
}
