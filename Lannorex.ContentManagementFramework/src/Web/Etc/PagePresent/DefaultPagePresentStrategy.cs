using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Models;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent
{
    /// <summary>
    /// The default page present strategy
    /// </summary>
    [ComVisible(false)]
    public class DefaultPagePresentStrategy : IPagePresentStrategy
    {
        /// <summary>
        /// Cms page to present
        /// </summary>
        protected CmsPage PageToPresent { get; private set; }

        /// <summary>
        /// Initialize page present strategy with <see cref="CmsPage"/> to present
        /// </summary>
        /// <param name="page"></param>
        [ComVisible(false)]
        public virtual void Init(CmsPage page)
        {
            // Every getter below reads this property, so Init must run before any of them or they
            // throw NullReferenceException.
            PageToPresent = page;
        }

        /// <summary>
        /// Get menu items for navigation bar
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public virtual IEnumerable<CmsPageComponentItemForNavigation> GetNavigationItems()
        {
            // Yields only the page itself, one item; an override can extend the list. Being an
            // iterator, PageToPresent is read only when the result is enumerated.
            yield return new CmsPageComponentItemForNavigation(PageToPresent);
        }

        /// <summary>
        /// Get component navigation items
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public virtual IEnumerable<CmsPageComponentItem> GetBreadcrumbItems()
        {
            // Breadcrumb defaults to a single item built from the current page, so the trail holds
            // no ancestors.
            yield return new CmsPageComponentItem(PageToPresent);
        }

        /// <summary>
        /// Get meta keywords
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public virtual string GetPageMetaKeywords()
        {
            return PageToPresent.PageKeywords;
        }

        /// <summary>
        /// Get meta title
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public virtual string GetPageMetaTitle()
        {
            // Title feeds the meta title, while the heading comes from PageName, so the two can
            // differ.
            return PageToPresent.Title;
        }

        /// <summary>
        /// Get meta description
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public virtual string GetPageMetaDescription()
        {
            return PageToPresent.PageDescription;
        }

        /// <summary>
        /// Get h1
        /// </summary>
        /// <returns></returns>
        [ComVisible(false)]
        public virtual string GetPageH1()
        {
            // H1 uses PageName, not Title.
            return PageToPresent.PageName;
        }
    }
}
