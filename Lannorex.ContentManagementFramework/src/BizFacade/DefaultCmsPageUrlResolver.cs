/*
 * Turns a CmsPage into a public URL according to its behaviour type. Content pages use their own
 * PageUrl. Placeholder pages resolve to their first visible, published child. Redirect pages use
 * their redirect settings. The placeholder and present-only redirect cases call GetUrl again on
 * another page, so one resolution can pass through several pages. A null page, an unhandled type
 * or a missing target yields null.
 */
using System;
using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    public class DefaultCmsPageUrlResolver : ICmsPageUrlResolver
    {
        #region Constructor

        /// <summary>
        /// Lets code in the same assembly supply the page service instead of creating a new one.
        /// </summary>
        internal DefaultCmsPageUrlResolver(CmsPageService service)
        {
            pageService = service;
        }

        public DefaultCmsPageUrlResolver()
        {
            pageService = new CmsPageService();
        }
                
        #endregion

        #region Methods
        
        public virtual string GetUrl(CmsPage page)
        {
            if (page== null)
            {
                return null;
            }

            // Behaviour types other than the three listed fall through to the null return below.
            switch (page.BehaviourPageType)
            {
                case CmsPageBehaviourTypeKind.Content:
                    return page.PageUrl;

                case CmsPageBehaviourTypeKind.Placeholder:
                    return GetPlaceholderTarget(page);

                case CmsPageBehaviourTypeKind.Redirect:
                    return GetRedirectTarget(page);
            }

            return null;
        }

        /// <summary>
        /// Возвращает URL для страницы-заглушки
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        protected virtual string GetPlaceholderTarget(CmsPage page)
        {         
            // The last two arguments are passed as false and null. If no child is both visible and
            // published, FirstOrDefault gives null and GetUrl then returns null.
            var pages = pageService.GetChildPages(page.Id, false, null);
            return GetUrl(
                pages.FirstOrDefault(p => p.IsVisible && p.IsPublished));
        }

        /// <summary>
        /// Возвращает URL, для страниц-редиректов
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        protected virtual string GetRedirectTarget(CmsPage page)
        {
            var redirectSetting = page.RedirectSetting;
            if (redirectSetting == null)
            {
                return null;
            }
            switch (redirectSetting.Type)
            {
                // PresentOnly prefers an explicit UrlToRedirect. Only when that is empty does it
                // follow PublicPageIdToRedirect, and with neither set it breaks out to return
                // null.
                case PageRedirectKind.PresentOnly:
                    if (!String.IsNullOrEmpty(redirectSetting.UrlToRedirect))
                    {
                        return redirectSetting.UrlToRedirect;
                    }
                    if (redirectSetting.PublicPageIdToRedirect.HasValue)
                    {
                        return GetUrl(pageService.FindByPublicId(redirectSetting.PublicPageIdToRedirect.Value));
                    }
                    break;
                    
                // For 301 and 302 redirects the page's own PageUrl is returned, not the redirect
                // target.
                case PageRedirectKind.Redirect301:
                case PageRedirectKind.Redirect302:
                    return page.PageUrl;
            }
            return null;
        }
        #endregion

        #region Fields
        private readonly CmsPageService pageService;
        #endregion
    }
}
