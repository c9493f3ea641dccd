using System;
using System.Linq.Expressions;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Web.Extensions;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components
{
    /// <summary>
    /// Расширения CmsMediaPicker для HtmlHelper
    /// </summary>
    public static class CmsMediaPickerHtmlHelperExtension
    {
        /// <summary>
        /// Создает CmsMediaPicker по переданному выражению конструктора страницы, в котором есть свойство медиаконтента
        /// </summary>
        /// <typeparam name="TModel">Тип модели контента</typeparam>
        /// <param name="helper">Ссуществующий хелпер</param>
        /// <param name="expression">Выражение, указывающее на ID изображения</param>
        /// <returns>CmsMediaPicker</returns>
        public static CmsMediaPicker MediaPicker<TModel>(
            this HtmlHelper<TModel> helper,
            Expression<Func<TModel, int>> expression)
        {
            // Name and id come from the same expression so the hidden input binds back to that
            // model property on post.
            var elementName = helper.GetClientFullName(expression);
            var elementId = helper.GetClientIdFor(expression).ToString();

            // Compiled on every call; the current value decides whether a stored file is looked up
            // and shown.
            var func = expression.Compile();
            // Throws if the model is null and the expression dereferences it.
            var val = func(helper.ViewData.Model);

            return new CmsMediaPicker(elementName, val, elementId);
        }

        /// <summary>
        /// Создает CmsMediaPicker по переданному название свойства и его значениею
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="property"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static CmsMediaPicker MediaPicker(this HtmlHelper helper, string property, int value)
        {
            // Without an id argument the element id equals the property name, which may hold
            // characters such as dots that a generated id would replace.
            return new CmsMediaPicker(property, value);
        }
    }
}
