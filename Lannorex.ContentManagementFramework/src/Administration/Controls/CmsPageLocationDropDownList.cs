/*
 * Renders a choice of position for a page among its siblings. The HtmlHelper extension builds the
 * component. Its constructor loads the child pages of the given page's parent and wraps each one
 * in a CmsPageContainer, numbered from 0 in the order returned. FindElement finds a page's
 * container in such a list. When rendering, the base template is used if there are siblings;
 * otherwise the optional no-elements template is used, or else an empty string.
 */
using System;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.Common;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered;

namespace Lannorex.ContentManagementFramework.Administration.Controls
{
    public static class CmsPageLocationDropDownListExtensions
    {
        public static CmsPageLocationDropDownList CmsAdminPageLocation(this HtmlHelper htmlHelper, CmsPage page, object htmlAttributes = null)
        {
            // Further setup, such as NoElementsTemplate, is chained on the returned component.
            return new CmsPageLocationDropDownList(htmlHelper,page);
        }
    }

    public static class CmsPageContainerExtensions
    {
        public static CmsPageContainer FindElement(this IEnumerable<CmsPageContainer> source, 
            CmsPage page)
        {
            Guard.ArgumentNotNull(source, "source");
            Guard.ArgumentNotNull(page, "page");
            // Pages are matched with Equals, and null is returned when no container holds the
            // page.
            return source.FirstOrDefault(p => p.Page.Equals(page));
        }
    }

    public class CmsPageLocationDropDownList : CmsMvcBaseComponent<CmsPageLocationDropDownList, IEnumerable<CmsPageContainer>>
    {
        private CmsPageService _pageService;
        protected virtual Func<IEnumerable<CmsPageContainer>, object> NoLocationTemplate { get; set; }

        public CmsPageLocationDropDownList(HtmlHelper htmlHelper, CmsPage page)
            : base(htmlHelper)
        {
            _pageService = new CmsPageService();
            Guard.ArgumentNotNull(page, "page");
            // A page with no parent gets an empty list, which leads to the no-elements rendering.
            var model = page.ParentPageId.HasValue ? _pageService.GetChildPages(page.ParentPageId.Value, false, 1) : new List<CmsPage>();

            var index = 0;
            // The counter is captured by the lambda, and ToList runs it once, so three siblings
            // get Order 0, 1 and 2. If the query were enumerated again, the numbering would carry
            // on counting instead of starting at 0.
            Value = model.Select(p => new CmsPageContainer
                                          {
                                              Page = p,
                                              Order = index++
                                          }).ToList();
            Component = this;
        }

        public CmsPageLocationDropDownList NoElementsTemplate(Func<IEnumerable<CmsPageContainer>, object> template)
        {
            Guard.ArgumentNotNull(template, "template");
            NoLocationTemplate = template;
            // Returns the component itself so the call can be chained in the view.
            return this;
        }

        /// <summary>
        /// The choice is made in this order: base template if any sibling exists, then the
        /// no-elements template, then an empty string.
        /// </summary>
        protected override string RenderTemplate()
        {
            // Если предок найден, рисуем бокс для выбора порядкового номера на странице
            return Value.Any() ? base.RenderTemplate() : (NoLocationTemplate != null ? NoLocationTemplate(Value).ToString() : String.Empty);
        }
    }
}
