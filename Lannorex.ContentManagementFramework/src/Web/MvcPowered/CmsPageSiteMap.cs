/*
 * Provides a site map component whose value is the visible pages under the site's root page, with
 * the root included. An HtmlHelper extension creates it and passes optional HTML attributes.
 */
namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using BizFacade.Services;
    using Domain;

    public static class CmsPageSiteMapExtensions
    {
        public static CmsPageSiteMap SiteMap(this HtmlHelper htmlHelper, object htmlAttributes = null)
        {
            return new CmsPageSiteMap(htmlHelper).Attributes(htmlAttributes);
        }
    }

    public class CmsPageSiteMap : CmsMvcBaseComponent<CmsPageSiteMap, IEnumerable<CmsPage>>
    {
        #region Переопределенные

        /// <summary>
        /// Recomputed on every read and stored into base.Value each time; an empty list is used
        /// when the service has no root page.
        /// </summary>
        protected override IEnumerable<CmsPage> Value
        {
            get
            {
                IEnumerable<CmsPage> workingValue = null;
                CmsPage page = _pageService.RootPage;

                if (page != null)
                {
                    // The second argument true asks the service to include the root page itself in
                    // the returned pages.
                    workingValue = _pageService.GetChildPages(page.Id, true).Where(p => p.IsVisible);
                }
                else
                {
                    workingValue = new List<CmsPage>();
                }

                base.Value = workingValue;
                return workingValue;
            }
        }

        #endregion

        #region Конструкторы

        public CmsPageSiteMap(HtmlHelper htmlHelper)
            : base(htmlHelper)
        {
            _pageService = new CmsPageService();
            Component = this;
        }

        #endregion

        #region Поля

        private readonly CmsPageService _pageService;

        #endregion
    }
}
