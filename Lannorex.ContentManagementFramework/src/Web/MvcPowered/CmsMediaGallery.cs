using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    /// <summary>
    /// Реализует кусочек html к уже имеющемуся изображению по его параметрам
    /// </summary>
    public class CmsMediaGallery : CmsMvcBaseComponent<CmsMediaGallery, System.Collections.Generic.IEnumerable<CmsMediaContent>>
    {
        /// <summary>
        /// Создает CmsMediaGallery для существующего в БД CmsMedia
        /// </summary>
        /// <param name="htmlHelper">HtmlHelper</param>
        /// <param name="mediaId">ID изображения</param>
        public CmsMediaGallery(HtmlHelper htmlHelper, int mediaId)
            : this(htmlHelper, new CmsMediaService().FindOne(mediaId))
        {
        }

        /// <summary>
        /// Создает CmsMediaGallery для существующего в БД CmsMedia
        /// </summary>
        /// <param name="htmlHelper">HtmlHelper</param>
        /// <param name="media">Объект CmsMedia</param>
        public CmsMediaGallery(HtmlHelper htmlHelper, CmsMedia media)
            : base(htmlHelper)
        {
            // Fails early here instead of at media.MediaContents, which covers FindOne returning
            // null for an unknown id.
            Guard.ArgumentNotNull(media, "media");

            Value = media.MediaContents;
            // Required by the fluent base so chained calls return this gallery.
            Component = this;
        }
    }
}
