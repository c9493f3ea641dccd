/*
 * Builds and renders a navigation menu of CMS pages as nested HTML lists. The Value getter fetches
 * the child pages of a target page, keeps the visible ones and asks the page's presentation
 * strategy for navigation items. Each item turns that flat collection into a hierarchy relative to
 * the current page, and the results are wrapped for rendering. The fluent setters (ForPage,
 * MaxLevel, MaxVisibleLevel, ExcludeRoot, ChildPagesTemplate) only change fields, so they must be
 * called before Value is first read. The main template writes top-level items and calls
 * RenderItemTemplate, and through it ItemTemplate, for each item's children.
 */
namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.UI;
    using BizFacade.Services;
    using Lannorex.DomainFramework.Common.Locator;
    using Lannorex.DomainFramework.Common;
    using Domain;
    using Etc.PagePresent;
    using Components.Models;

    public class CmsPageNavigation : CmsMvcBaseComponent<CmsPageNavigation, IEnumerable<CmsPageComponentItemForNavigation>>
    {
        #region Наследуемые

        /// <summary>
        /// Built once and reused: the rebuild runs only when base.Value is still null, and the
        /// result is assigned back to it.
        /// </summary>
        protected override IEnumerable<CmsPageComponentItemForNavigation> Value
        {
            get
            {
                var workingValue = base.Value;
                var currentPage = CurrentPage;

                if (TargetPage != null && workingValue == null)
                {
                    // A non-positive _maxLevel is passed as a null int? instead of 0, so the
                    // service gets no level limit value.
                    var workingCollection = _pageService.GetChildPages(TargetPage.Id, _includeRoot, _maxLevel > 0 ? _maxLevel : new int?());
                    if (workingCollection != null)
                    {
                        // Only visible pages reach the navigation items, so a hidden page and
                        // anything reached only through it is absent from the hierarchy.
                        workingCollection = workingCollection.Where(p => p.IsVisible);
                        var template = PagePresentStrategyFactory.GetStrategy(TargetPage);
                        var temp = new List<CmsPageComponentItemForNavigation>();

                        foreach (var item in template.GetNavigationItems())
                        {
                            // With no context page, each item gets CancelResetCurrentState = true
                            // before building its hierarchy.
                            item.CancelResetCurrentState = currentPage == null;
                            // Each navigation item from the strategy adds its own hierarchy, so
                            // items from several strategy entries are concatenated in strategy
                            // order.
                            temp.AddRange(item.GetHierarchyFromCollection(workingCollection, currentPage, _maxVisibleLevel));
                        }

                        // The projection is deferred LINQ: every enumeration of the stored
                        // sequence creates new wrapper objects, each with ParentControl pointing
                        // back at this component.
                        workingValue =
                            temp.Select(
                                    p =>
                                        new CmsPageComponentItemForNavigation(p)
                                            {
                                                ParentControl = this
                                            });

                        // The IsVisible filter on the wrappers applies only when MaxVisibleLevel
                        // was given a positive value; otherwise every wrapper is kept.
                        if (_maxVisibleLevel > 0)
                        {
                            workingValue = workingValue.Where(p => p.IsVisible);
                        }

                        // Cached only when the service returned a collection; a null result leaves
                        // base.Value unset, so the next read queries again.
                        base.Value = workingValue;
                    }
                }

                return workingValue;
            }
        }

        #endregion

        #region Свойства

        private bool _includeRoot;
        private readonly CmsPageService _pageService;

        /// <summary>
        /// Renders a list of child items; it is called by RenderItemTemplate and can be replaced
        /// through ChildPagesTemplate.
        /// </summary>
        protected Func<IEnumerable<CmsPageComponentItem>, object> ItemTemplate { get; set; }

        /// <summary>
        /// Falls back to the service's root page when ForPage was not called; if RootPage is null
        /// the lookup repeats on every read.
        /// </summary>
        protected virtual CmsPage TargetPage
        {
            get
            {
                if (_targetPage == null)
                {
                    _targetPage = _pageService.RootPage;
                }

                return _targetPage;
            }
            set { _targetPage = value; }
        }

        /// <summary>
        /// Resolved lazily from ICmsContext through the service locator unless the internal
        /// constructor already supplied a page.
        /// </summary>
        protected virtual CmsPage CurrentPage
        {
            get
            {
                if (_currentPage == null)
                {
                    _currentPage = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextPage;
                }
                return _currentPage;
            }
        }

        #endregion

        #region Поля

        private CmsPage _targetPage;
        private CmsPage _currentPage;
        private int _maxLevel;
        private int _maxVisibleLevel;

        #endregion

        #region Конструкторы

        /// <summary>
        /// The chained public constructor runs first and creates a default CmsPageService, which is
        /// then replaced by the supplied service.
        /// </summary>
        internal CmsPageNavigation(HtmlHelper htmlHelper, CmsPageService service, CmsPage currentPage)
            : this(htmlHelper)
        {
            _pageService = service;
            _currentPage = currentPage;
        }

        public CmsPageNavigation(HtmlHelper htmlHelper)
            : base(htmlHelper)
        {
            // Root is included by default; ExcludeRoot(true) flips this.
            _includeRoot = true;
            _pageService = new CmsPageService();

            Component = this;

            // The child template is set before the main template, which calls
            // Component.RenderItemTemplate when it renders nested items.
            SetDefaultChildTemplate();
            SetDefaultMainTemplate();
        }

        #endregion

        #region Методы

        /// <summary>
        /// Устанавливает шаблон по умолчанию для всех узлов
        /// </summary>
        private void SetDefaultMainTemplate()
        {
            Wrapper(null, "ul", new {@class = "b-nav"});

            InlineTemplate = p =>
                {
                    var builder = new StringBuilder();

                    foreach (CmsPageComponentItemForNavigation item in p)
                    {
                        // Url and Title are HTML-encoded; PublicPageId is inserted as is.
                        // Placeholder {4} adds target="_blank" with its leading space only for
                        // new-window items.
                        builder.AppendFormat("<li class=\"b-page-{0} b-nav__item {1}\"{4}><a href=\"{2}\">{3}</a></li>",
                            item.PublicPageId,
                            item.IsCurrent ? "b-nav__item_current" : "",
                            HttpUtility.HtmlEncode(item.Url),
                            HttpUtility.HtmlEncode(item.Title),
                            item.IsOpenInNewWindow ? " target=\"_blank\"" : "");

                        // Children are rendered only below level 0, so level-0 items appear
                        // without a nested list even when HasChildren is true.
                        if (item.HasChildren && item.Level > 0)
                        {
                            builder.Append(Component.RenderItemTemplate(item.ChildPages).ToHtmlString());
                        }
                    }

                    return builder.ToString();
                };
        }

        /// <summary>
        /// Устанавливает шаблон по умолчанию для дочерних страниц
        /// </summary>
        private void SetDefaultChildTemplate()
        {
            // Writes one flat ul.b-nav__sub-nav with one li per item and does not recurse into
            // deeper children.
            ItemTemplate = p =>
                {
                    var builder = new StringBuilder();
                    builder.Append("<ul class=\"b-nav__sub-nav\">");

                    foreach (CmsPageComponentItem item in p)
                    {
                        builder.AppendFormat("<li class=\"b-page-{0} b-nav__item {1}\" {4}><a href=\"{2}\">{3}</a></li>",
                            item.PublicPageId,
                            item.IsCurrent ? "b-nav__item_current" : "",
                            HttpUtility.HtmlEncode(item.Url),
                            HttpUtility.HtmlEncode(item.Title),
                            item.IsOpenInNewWindow ? "target=\"_blank\"" : ""
                            );
                    }

                    builder.Append("</ul>");

                    return builder.ToString();
                };
        }

        /// <summary>
        /// Устанавливает текущую страницу
        /// </summary>
        public CmsPageNavigation ForPage(CmsPage page)
        {
            Guard.ArgumentNotNull(page, "page");

            TargetPage = page;

            return this;
        }

        /// <summary>
        /// Устанавливает максимальный уровень, отображаемый при построении навигации
        /// </summary>
        public CmsPageNavigation MaxLevel(int level)
        {
            // Non-positive levels are ignored and the previous value is kept: MaxLevel(3) stores
            // 3, and a later MaxLevel(0) leaves it at 3.
            if (level > 0)
            {
                _maxLevel = level;
            }
            return this;
        }

        /// <summary>
        /// Устанавливает максимальный уровень, который видим на навигации
        /// </summary>
        public CmsPageNavigation MaxVisibleLevel(int level)
        {
            // Same rule as MaxLevel: only positive values replace the stored limit.
            if (level > 0)
            {
                _maxVisibleLevel = level;
            }
            return this;
        }

        /// <summary>
        /// Игнорировать корневой элемент при выводе навигации
        /// </summary>
        public CmsPageNavigation ExcludeRoot(bool excludeRoot)
        {
            _includeRoot = !excludeRoot;
            return this;
        }

        /// <summary>
        /// Устанавливаем шаблон для дочерних страниц
        /// </summary>
        public CmsPageNavigation ChildPagesTemplate(Func<IEnumerable<CmsPageComponentItem>, object> template)
        {
            Guard.ArgumentNotNull(template, "template");

            if (template != null)
            {
                ItemTemplate = template;
            }

            return this;
        }

        /// <summary>
        /// Возвращает отрендеренный шаблон дочерней страницы в которую были внесены все параметры
        /// </summary>
        public MvcHtmlString RenderItemTemplate(IEnumerable<CmsPageComponentItem> items)
        {
            // Returns an empty MvcHtmlString when items or ItemTemplate is null; otherwise it
            // returns the template result converted with ToString.
            using (var stringWriter = new StringWriter())
            {
                if (items != null && ItemTemplate != null)
                {
                    using (var htmlWriter = new HtmlTextWriter(stringWriter))
                    {
                        htmlWriter.Write(ItemTemplate(items).ToString());
                    }
                }

                return MvcHtmlString.Create(stringWriter.ToString());
            }
        }

        #endregion
    }
}
