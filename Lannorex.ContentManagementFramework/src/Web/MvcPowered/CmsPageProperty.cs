/*
 * Reads a named metadata value from the current CMS page and renders it as text, optionally
 * searching ancestor pages. HtmlHelper extensions create the components, and their overloads fill
 * in level 0, no inheritance and an empty format string. Value looks up the property through
 * GetPageProperty, which walks parent pages through GetNextWorkingPage while inheritance is on and
 * the level limit allows it. RenderComponent prefers an inline template and otherwise converts the
 * value to a string and formats it. KeyValueCmsPageProperty changes the lookup to a name-matched
 * entry inside a properties container.
 */
namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    using System;
    using System.Linq;
    using System.Web.Mvc;
    using Lannorex.DomainFramework.Common.Locator;
    using Domain;
    using Domain.Special;

    public static class CmsPagePropertyHtmlHelperExtension
    {
        public static KeyValueCmsPageProperty PageProperty(this HtmlHelper htmlHelper, string property)
        {
            return htmlHelper.PageProperty(property, 0, false);
        }

        public static KeyValueCmsPageProperty PageProperty(this HtmlHelper htmlHelper, string property, int level)
        {
            return htmlHelper.PageProperty(property, level, false);
        }

        public static KeyValueCmsPageProperty PageProperty(this HtmlHelper htmlHelper, string property, bool inhereted)
        {
            return htmlHelper.PageProperty(property, 0, inhereted);
        }

        /// <summary>
        /// Each shorter overload forwards here with defaults: level 0, no inheritance, and
        /// string.Empty as the format string.
        /// </summary>
        public static KeyValueCmsPageProperty PageProperty(this HtmlHelper htmlHelper, string property, int level, bool inhereted)
        {
            return htmlHelper.PageProperty(property, level, inhereted, string.Empty);
        }

        public static KeyValueCmsPageProperty PageProperty(this HtmlHelper htmlHelper, string property, int level,
                                                           bool inhereted, string formatString)
        {
            return new KeyValueCmsPageProperty(htmlHelper, property, level, inhereted, formatString);
        }

        public static CmsPageProperty<TProperty> PageProperty<TProperty>(this HtmlHelper htmlHelper, string propertyName, int level = 0, bool inhereted = false)
        {
            return new CmsPageProperty<TProperty>(htmlHelper, propertyName, level, inhereted, string.Empty);
        }
    }

    public class CmsPageProperty<TProperty> : CmsMvcBaseComponent<CmsPageProperty<TProperty>, TProperty>
    {
        #region Реализация IMvcComponents

        /// <summary>
        /// A default(TProperty) result counts as not yet loaded, so for value types a stored
        /// default, such as 0 for int, is looked up again on every read.
        /// </summary>
        protected override TProperty Value
        {
            get
            {
                TProperty workingValue = base.Value;

                if (Equals(workingValue, default(TProperty)))
                {
                    workingValue = GetPageProperty(_currentPage);

                    base.Value = workingValue;
                }

                return workingValue;
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Максимальное кол-во уровней вверх
        /// </summary>
        /// <remarks>
        /// Если 0, то поиск идет до корня
        /// </remarks>
        public int MaxLevelUp { get; set; }
        public bool Inhereted { get; set; }
        public string Property { get; set; }
        public string FormatString { get; set; }

        /// <summary>
        /// Level of the context page where every lookup starts; GetNextWorkingPage measures
        /// ancestor distance from it.
        /// </summary>
        protected int CurrentPageLevel
        {
            get
            {
                return _currentPage.PageLevel;
            }
        }

        #endregion

        #region Конструкторы

        public CmsPageProperty(HtmlHelper htmlHelper, string property, int level, bool inhereted, string formatString)
            : base(htmlHelper)
        {   
            // The context page is captured once at construction; later changes to the context do
            // not affect this component.
            _currentPage = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextPage;
            Property = property;
            MaxLevelUp = level;
            Inhereted = inhereted;
            FormatString = formatString;

            Component = this;
        }

        #endregion

        #region Поля

        private CmsPage _currentPage;

        #endregion

        #region Методы

        /// <summary>
        /// An inline template takes precedence; without one, a blank Property renders an empty
        /// string. FormatString gets the converted text as {0}, for example "Tel: {0}" with "123"
        /// gives "Tel: 123".
        /// </summary>
        protected override string RenderComponent()
        {
            string result = null;
            if (InlineTemplate != null)
            {
                result = base.RenderComponent();
            }
            else if (!string.IsNullOrWhiteSpace(Property))
            {
                var value = Value;

                if (value != null)
                {
                    result = ConvertToString(value);

                    if (!string.IsNullOrWhiteSpace(result) && !string.IsNullOrWhiteSpace(FormatString))
                    {
                        result = string.Format(FormatString, result);
                    }
                }
            }

            // A null result, such as a missing value or a null string from ConvertToString,
            // renders as an empty string.
            return result ?? string.Empty;
        }

        protected virtual string ConvertToString(TProperty workingValue)
        {
            return workingValue.ToString();
        }

        /// <summary>
        /// Recursive: a non-default value on the page wins; otherwise, with Inhereted set, the
        /// search continues on the page chosen by GetNextWorkingPage and stops when that returns
        /// null.
        /// </summary>
        protected TProperty GetPageProperty(CmsPage workingPage)
        {
            TProperty workingValue = default(TProperty);

            if (workingPage != null)
            {
                var result = InternalGetProperty(workingPage);

                if (!Equals(result, default(TProperty)))
                {
                    workingValue = result;
                }
                else if (Inhereted)
                {
                    workingValue = GetPageProperty(GetNextWorkingPage(workingPage));
                }
            }

            return workingValue;
        }

        protected virtual TProperty InternalGetProperty(CmsPage workingPage)
        {
            return workingPage.GetMetaValue<TProperty>(Property);
        }

        /// <summary>
        /// With MaxLevelUp 0 or below, the walk follows parents to the top. With a positive limit
        /// and a current level of 5 and MaxLevelUp 2, the parents at levels 4 and 3 are used, and
        /// the one at level 2 (difference 3) stops the walk.
        /// </summary>
        protected virtual CmsPage GetNextWorkingPage(CmsPage workingPage)
        {
            CmsPage nextWorkingPage = null;
            if (workingPage != null)
            {
                if (MaxLevelUp > 0)
                {
                    nextWorkingPage = workingPage.ParentPage;
                    if (nextWorkingPage != null)
                    {
                        if (CurrentPageLevel - nextWorkingPage.PageLevel > MaxLevelUp)
                        {
                            nextWorkingPage = null;
                        }
                    }
                }
                else
                {
                    nextWorkingPage = workingPage.ParentPage;
                }
            }

            return nextWorkingPage;
        }

        #endregion

    }

    /// <summary>
    /// Производит выборку значений из списка свойств страницы. Свойства хранятся по системному имени.
    /// </summary>
    public class KeyValueCmsPageProperty : CmsPageProperty<CmsPagePropertyItem>
    {
        public KeyValueCmsPageProperty(HtmlHelper htmlHelper, string property, int level, bool inhereted, string formatString)
            : base(htmlHelper, property, level, inhereted, formatString)
        {
        }

        protected override CmsPagePropertyItem InternalGetProperty(CmsPage workingPage)
        {
            // Entries are stored in a container under the fixed meta key "cmsPageProperty", not
            // under the property name itself.
            var container = workingPage.GetMetaValue<CmsPagePropertiesContainer>("cmsPageProperty");

            if (container != null)
            {
                // The first entry whose name matches Property ignoring case is returned. Null from
                // a missing container or no match is the default value, so inheritance moves on to
                // the parent.
                return
                    container.Properties.FirstOrDefault(
                        p => p.PropertyName.Equals(Property, StringComparison.OrdinalIgnoreCase));
            }

            return null;
        }

        protected override string ConvertToString(CmsPagePropertyItem workingValue)
        {
            // The entry's PropertyValue is the rendered text; a null value ends up as an empty
            // string in RenderComponent.
            return workingValue.PropertyValue;
        }
    }
}
