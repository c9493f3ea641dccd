/*
 * Renders a typed metadata value of the current CMS site as text. An HtmlHelper extension creates
 * the component with a property name and format. Value reads the site metadata on each access,
 * without caching. RenderComponent first applies an optional HideIf predicate, then uses an inline
 * template if one is set, and otherwise converts and formats the value. The site is captured from
 * ICmsContext when the component is constructed.
 */
namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components
{
    using System;
    using System.Web.Mvc;
    using Lannorex.DomainFramework.Common.Locator;
    using Domain;
    using MvcPowered;

    public static class CmsSitePropertiesHtmlExtensions
    {
        public static CmsSitePropertyComponent<TProperty> SiteProperty<TProperty>(this HtmlHelper htmlHelper, string propertyName, string format = "")
        {
            return new CmsSitePropertyComponent<TProperty>(htmlHelper, propertyName, format);
        }
    }

    public class CmsSitePropertyComponent<TProperty> : CmsMvcBaseComponent<CmsSitePropertyComponent<TProperty>, TProperty>
    {
        #region Реализация IMvcComponents

        protected override TProperty Value
        {
            get
            {
                // No caching: every read of Value queries the site metadata again, so a render
                // with HideIf set reads it twice.
                return _currentSite.GetMetaValue<TProperty>(Property);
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
        #endregion

        #region Конструкторы

        private Func<TProperty, bool> _checkFunction;

        public CmsSitePropertyComponent(HtmlHelper htmlHelper, string property, string formatString)
            : base(htmlHelper)
        {
            _currentSite = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextSite;
            Property = property;
            FormatString = formatString;

            Component = this;
        }

        #endregion

        #region Поля

        private CmsSite _currentSite;
        #endregion

        #region Методы

        /// <summary>
        /// The predicate receives the property value at render time; returning true renders an
        /// empty string and skips even an inline template. Passing null turns hiding off.
        /// </summary>
        public CmsSitePropertyComponent<TProperty> HideIf(Func<TProperty, bool> check)
        {
            _checkFunction = check;
            return this;
        }

        protected override string RenderComponent()
        {
            string result = null;
            // Checked before anything else, so a hidden property produces no output from either
            // the template or the formatted value.
            if (_checkFunction != null && _checkFunction(Value))
            {
                return "";
            }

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

                    // Formatting uses the converted text as {0} and applies only when both the
                    // text and FormatString are non-blank.
                    if (!string.IsNullOrWhiteSpace(result) && !string.IsNullOrWhiteSpace(FormatString))
                    {
                        result = string.Format(FormatString, result);
                    }
                }
            }

            return result ?? string.Empty;
        }

        protected virtual string ConvertToString(TProperty workingValue)
        {
            return workingValue.ToString();
        }

        #endregion

    }
}
