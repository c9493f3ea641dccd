/*
 * Builds the admin control for choosing a media file for an integer property. It holds a hidden
 * input with the selected id, a disabled title box, an optional upload button and preview image, a
 * remove link and a select link, all inside a container tag. The fluent setters only store
 * options. The markup is built on each ToHtmlString call, which looks up the selected file through
 * CmsMediaFileService the first time it is needed. The js- classes and data-element-id attributes
 * link the elements for client script.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Globalization;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components
{
    /// <summary>
    /// Выбор изображения в контенте
    /// </summary>
    public class CmsMediaPicker : IHtmlString
    {
        private string[] _mediaTypes;
        private string _wrapperElement;
        private RouteValueDictionary _attributes;
        private bool _canUploadMedia;
        /// <summary>
        /// The selected media id. Zero or a negative value means nothing is selected, so no lookup
        /// is made and the remove link and preview stay hidden.
        /// </summary>
        private readonly int _value;
        private readonly string _elementId;
        private readonly string _elementName;
        private CmsMediaFile _mediaContent;
        private bool _withPreview;
        private Size _previewSize;

        /// <summary>
        /// Конструктор CmsMediaPicker-а
        /// </summary>
        /// <param name="property">Название свойства контента</param>
        /// <param name="value">Значение текущего контента</param>
        /// <param name="elementId">Идентификатор элемента на странице</param>
        public CmsMediaPicker(string property, int value, string elementId = null)
        {
            _elementName = property;
            // With no explicit id, the id attribute equals the property name.
            _elementId = elementId ?? property;
            _value = value;
        }

        /// <summary>
        /// Определяет допустимые типы файлов
        /// </summary>
        /// <param name="mediaTypes">Список типов файлов</param>
        /// <returns>Экземпляр CmsMediaPicker</returns>
        public CmsMediaPicker FileTypes(string[] mediaTypes)
        {
            // Null or an empty array leaves out data-media-types; jpg and png become
            // data-media-types=jpg,png.
            _mediaTypes = mediaTypes;
            return this;
        }

        /// <summary>
        /// Разрешает загрузку новых изображений
        /// </summary>
        /// <param name="value">Разрешить</param>
        /// <returns></returns>
        public CmsMediaPicker CanUploadMedia(bool value = false)
        {
            // Calling it with no argument turns uploading off, because the default is false.
            _canUploadMedia = value;
            return this;
        }

        /// <summary>
        /// Устанавливает "обертку" вокруг выборщика
        /// </summary>
        /// <param name="wrapperElement">Тэг, в котором будет строиться выборщик</param>
        /// <returns>Экземпляр CmsMediaPicker</returns>
        public CmsMediaPicker Wrapper(string wrapperElement)
        {
            _wrapperElement = wrapperElement;
            return this;
        }

        /// <summary>
        /// Отображает превью к выбранному изображению
        /// </summary>
        /// <param name="size">Размер превьюхи</param>
        /// <returns>Экземпляр CmsMediaPicker</returns>
        public CmsMediaPicker WithPreview(Size size)
        {
            _withPreview = true;
            // The width and height go into the preview URL query; without this call no img is
            // rendered.
            _previewSize = size;
            return this;
        }

        /// <summary>
        /// Устанавливает атрибуты для "обертки"
        /// </summary>
        /// <param name="htmlAttributes">Атрибуты</param>
        /// <returns>Экземпляр CmsMediaPicker</returns>
        public CmsMediaPicker Attributes(object htmlAttributes)
        {
            // A null object keeps the earlier attributes, and a new object replaces them entirely.
            // Underscores in property names become hyphens, so data_role gives data-role.
            if (htmlAttributes != null)
                _attributes = HtmlHelper.AnonymousObjectToHtmlAttributes(htmlAttributes);

            return this;
        }

        private CmsMediaFile MediaContent
        {
            get
            {
                // The service is queried only for positive ids. A null result is not stored, so
                // each later read queries again for an id that found nothing.
                return _mediaContent
                    ?? (_mediaContent = _value > 0 ? new CmsMediaFileService().FindOne(_value) : null);
            }
        }

        /// <summary>
        /// Выполняет рендеринг компонента
        /// </summary>
        /// <returns>Выборщик изображения</returns>
        protected MvcHtmlString Render()
        {
            var idInput = new TagBuilder("input");
            var titleInput = new TagBuilder("input");
            var uploadButton = new TagBuilder("button");
            var selectLink = new TagBuilder("a");
            var removeLink = new TagBuilder("a");

            // Texts come from the cms_Media globalization domain in the current UI culture.
            var textProvider = GlobalizationFacade.Current.WithDomain("cms_Media", System.Globalization.CultureInfo.CurrentUICulture);

            idInput.Attributes.Add("id", _elementId);
            idInput.Attributes.Add("name", _elementName);
            idInput.Attributes.Add("type", "hidden");
            // This hidden input is the field the form posts under the property name, carrying the
            // chosen id.
            idInput.Attributes.Add("value", _value.ToString());

            titleInput.AddCssClass("js-mediapicker-content-title b-mediapicker__input text valid");
            // Added only when the upload button is rendered next to the title box.
            if (_canUploadMedia)
                titleInput.AddCssClass("b-mediapicker__input-short");
            titleInput.Attributes.Add("type", "text");
            // Disabled, so the box shows the file name but is not posted with the form.
            titleInput.Attributes.Add("disabled", "disabled");
            titleInput.Attributes.Add("value", MediaContent != null
                ? HttpUtility.HtmlAttributeEncode(MediaContent.OriginalFileName)
                : "");

            uploadButton.AddCssClass("js-mediapicker-browse-btn b-button b-button_small");
            uploadButton.Attributes.Add("data-element-id", _elementId);
            uploadButton.SetInnerText(textProvider.GetText("Upload"));

            selectLink.AddCssClass("js-mediapicker-select-btn");
            selectLink.Attributes.Add("href", "#");
            selectLink.Attributes.Add("data-element-id", _elementId);
            if (_mediaTypes != null && _mediaTypes.Any())
                selectLink.Attributes.Add("data-media-types", String.Join(",", _mediaTypes));
            selectLink.SetInnerText(textProvider.GetText("select an existing media item"));

            removeLink.AddCssClass("js-mediapicker-remove b-icon b-icon_delete_custom-picker b-icon_delete_mediapicker");
            removeLink.Attributes.Add("href", "#");
            removeLink.Attributes.Add("data-element-id", _elementId);
            removeLink.SetInnerText(textProvider.GetText("Remove"));

            // With no selected file the remove link is still rendered, only hidden by an inline
            // style.
            if (MediaContent == null)
                removeLink.Attributes.Add("style", "display:none;");

            var container = GetContainer(_elementId);
            var wrapper = new TagBuilder("div");
            var result = new StringBuilder();

            wrapper.AddCssClass("g-clear");

            // The img is emitted even with no selection, hidden and with an empty file name. A
            // 120x90 size and the linked name a.jpg give src /admin/media/a.jpg?w=120&h=90.
            if (_withPreview)
            {
                var imgName = "";
                var display = "display: none";

                if (MediaContent != null)
                {
                    display = "";
                    imgName = MediaContent.LinkedFileName;
                }

                result.AppendFormat(
                    "<img src=\"/admin/media/{0}?w={1}&h={2}\" class=\"js-mediapicker-img mediapicker-preview-thumb\" style=\"{3}\"/>",
                    imgName, _previewSize.Width, _previewSize.Height, display);
            }

            // Order inside the g-clear div: preview, hidden id input, title box, upload button
            // when allowed, then remove link.
            result.AppendLine(idInput.ToString(TagRenderMode.SelfClosing));
            result.AppendLine(titleInput.ToString());
            if (_canUploadMedia)
            {
                result.AppendLine(uploadButton.ToString());
                // Overwrites the select link text set above with the alternative wording that
                // follows an upload button.
                selectLink.SetInnerText(textProvider.GetText("or select an existing media item"));
            }
            result.AppendLine(removeLink.ToString());

            wrapper.InnerHtml = result.ToString();

            // The select link sits outside the g-clear div, as a sibling after it inside the
            // container.
            container.InnerHtml = wrapper.ToString() + selectLink;

            return new MvcHtmlString(container.ToString());
        }

        private TagBuilder GetContainer(string elementId)
        {
            EnsureWrapping();

            var container = new TagBuilder(_wrapperElement);
            container.AddCssClass("js-mediapicker-container b-form b-mediapicker-wrap");

            // Merged without replacement, so keys already present are kept; a class given through
            // Attributes does not replace the container's classes.
            if (_attributes != null)
                container.MergeAttributes(_attributes);

            return container;
        }

        private void EnsureWrapping()
        {
            if (string.IsNullOrEmpty(_wrapperElement))
                _wrapperElement = "div";
        }

        /// <summary>
        /// Возвращает html код компонента
        /// </summary>
        /// <returns>Строка в формате html</returns>
        public string ToHtmlString()
        {
            // Render is protected, so this is how the picker is emitted when a view writes it as
            // IHtmlString; each call rebuilds the markup.
            return Render().ToHtmlString();
        }
    }
}
