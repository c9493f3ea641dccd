/*
 * Renders an optional wrapper tag around the output of an inline template applied to a model
 * value, as an HTML string a Razor view can write directly. Derived constructors set Value and
 * Component. The fluent methods then store the wrapper tag, the name that yields its id, the
 * attributes and the template, and each returns Component for chaining. The markup is rebuilt from
 * the current state on every Render or ToHtmlString call.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
 using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    public class CmsMvcBaseComponent<TComponent, TModel> : IHtmlString
        where TComponent : class
    {
        /// <summary>
        /// Set by NoWrapper and cleared by Wrapper; while it is set, Name and Attributes do not
        /// bring back the default div.
        /// </summary>
        private bool _noWrapper;
        private HtmlHelper _html;
        private string _htmlName;

        public HtmlHelper Html { get { return _html; } set { _html = value; } }

        public string NameAttribute { get { return _htmlName; } protected set { _htmlName = value; } }

        public CmsMvcBaseComponent(HtmlHelper htmlHelper)
        {
            Guard.ArgumentNotNull(htmlHelper, "htmlHelper");
            Html = htmlHelper;
        }

        protected Func<TModel, object> InlineTemplate { get; set; }

        /// <summary>
        /// Every fluent method returns this, so it is null unless a derived constructor assigns it,
        /// as CmsMediaGallery does with itself.
        /// </summary>
        protected TComponent Component { get; set; }

        //для styles/ids - validations - classes и пр.
        protected IDictionary<string, object> HtmlAttributes { get; private set; }

        protected virtual TModel Value { get; set; }

        protected string WrapperElement { get; private set; }

        protected bool CancelRender { get; set; }

        /// <summary>
        /// With the defaults the wrapper becomes a div. An empty tag keeps the earlier
        /// WrapperElement, so after NoWrapper a call to Wrapper(tag: "") still renders no wrapper.
        /// </summary>
        public TComponent Wrapper(string name = null, string tag = "div", object htmlAttributes = null)
        {
            _noWrapper = false;

            if (String.IsNullOrEmpty(tag) == false)
                WrapperElement = tag;

            if (String.IsNullOrEmpty(name) == false)
                NameAttribute = name;

            if (htmlAttributes != null)
                HtmlAttributes = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);

            return Component;
        }

        public TComponent Attributes(object value)
        {
            if (value != null)
            {
                // Replaces any attributes given earlier rather than merging with them.
                HtmlAttributes = HtmlHelper.AnonymousObjectToHtmlAttributes(value);
                EnsureWrapperElement();
            }
            return Component;
        }

        public TComponent NoWrapper()
        {
            _noWrapper = true;
            WrapperElement = String.Empty;
            return Component;
        }

        public TComponent Name(string name)
        {
            if (String.IsNullOrEmpty(name) == false)
            {
                NameAttribute = name;
                EnsureWrapperElement();
            }
            return Component;
        }

        public TComponent Template(Func<TModel, object> template)
        {
            if (template != null)
            {
                InlineTemplate = template;
            }
            return Component;
        }

        /// <summary>
        /// Also returns an empty string when TempData holds the ContextTemplateForPreview key,
        /// because the writer is then never used and sw stays empty.
        /// </summary>
        public MvcHtmlString Render()
        {
            if (CancelRender)
                return MvcHtmlString.Empty;

            using (var sw = new System.IO.StringWriter())
            {
                if (!Html.ViewContext.TempData.ContainsKey("ContextTemplateForPreview"))
                {
                    using (HtmlTextWriter writer = new HtmlTextWriter(sw))
                    {
                        writer.Write(RenderComponent());
                    }
                }
                return MvcHtmlString.Create(sw.ToString());
            }
        }

        protected virtual string RenderTemplate()
        {
            return InlineTemplate(Value).ToString();
        }

        protected virtual string RenderComponent()
        {
            var content = String.Empty;
            // The template runs only when both it and Value are set; otherwise the wrapper, if
            // any, is rendered empty.
            if (InlineTemplate != null && Value != null)
                content = RenderTemplate();

            if (String.IsNullOrEmpty(WrapperElement))
                return content;

            var result = new TagBuilder(WrapperElement);

            // Adds the view's field prefix, so prefix Item and name Photo give Item.Photo, which
            // GenerateId turns into the id Item_Photo.
            var fullHtmlName = Html.ViewContext.ViewData.TemplateInfo.GetFullHtmlFieldName(NameAttribute);

            if (!String.IsNullOrEmpty(fullHtmlName))
                result.GenerateId(fullHtmlName);

            // Merged after GenerateId with replacement on, so an id given in the attributes
            // overrides the generated one.
            if (HtmlAttributes != null)
                result.MergeAttributes(HtmlAttributes, true);

            result.InnerHtml = content;

            return result.ToString();
        }

        public string ToHtmlString()
        {
            return Render().ToHtmlString();
        }

        private void EnsureWrapperElement()
        {
            if (String.IsNullOrEmpty(WrapperElement) && _noWrapper == false)
                WrapperElement = "div";
        }
    }
}
