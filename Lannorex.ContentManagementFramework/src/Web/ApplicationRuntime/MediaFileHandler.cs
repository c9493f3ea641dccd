/*
 * Turns a media request into an action result, looked up by database id, by stored file name, or
 * as the default "no image" picture. Requests with a width or height go through ImageResizer,
 * which returns the path of a sized file. Requests with neither serve the stored file as it is.
 * Non-positive ids, missing records and any failure while building the result end in
 * HttpNotFoundResult. A record whose file is absent on disk falls back to the default picture
 * instead.
 */
using System;
using System.IO;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.Common;
using Lannorex.ContentManagementFramework.Domain;
using System.Web;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Обработчик медиа-файлов
    /// </summary>
    public class MediaFileHandler
    {
        /// <summary>
        /// Used to map the upload path to disk and passed on to every CmsMediaFileActionResult.
        /// </summary>
        private HttpContextBase _httpContext;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="httpContext">Объект text cref="HttpContext"</param>
        public MediaFileHandler(HttpContextBase httpContext)
        {
            Guard.ArgumentNotNull(httpContext, "httpContext");
            _httpContext = httpContext;
        }

        public ActionResult GetMediaFile(int mediaId, int? width, int? height, string crop)
        {
            ActionResult result = null;

            // Ids of zero or less skip the database lookup and yield a 404.
            if (mediaId > 0)
            {
                CmsMediaFile mediaFile = new CmsMediaFileService().FindOne(mediaId);

                if (mediaFile != null)
                {
                    result = GetMediaFile(mediaFile.LinkedFileName, mediaFile.OriginalFileName, mediaFile.ContentType, width, height, crop, mediaId, mediaFile.BlockFromSearchEngines);
                }
            }

            // The string overload never returns null, so this fallback covers only a bad id or a
            // missing record. A found record whose file is gone gets the default image, not a 404.
            return result ?? new HttpNotFoundResult();
        }


        /// <summary>
        /// Возвращает медиа-файл
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="originalFileName">Исходное имя файла</param>
        /// <param name="contentType">Тип данных медиа-файла</param>
        /// <param name="width">Ширина</param>
        /// <param name="height">Высота</param>
        /// <param name="crop">Параметры кадрирования</param>
        /// <returns></returns>
        public virtual ActionResult GetMediaFile(string fileName, string originalFileName, string contentType, int? width, int? height, string crop, int mediaId = 0, bool blockFromSearchEngines = false)
        {
            ActionResult result = null;

            if (!String.IsNullOrEmpty(fileName))
            {
                
                // fileName is taken relative to the folder that CmsConfiguration.AssetUploadPath
                // maps to.
                var path = Path.Combine(_httpContext.Server.MapPath(CmsConfiguration.AssetUploadPath), fileName);

                if (File.Exists(path))
                {
                    result = GetMedia(path, originalFileName, contentType , width, height, crop, mediaId, blockFromSearchEngines);
                }
            }

            // The default image receives the same width and height, so it is served at the
            // requested size.
            return result ?? GetDefaultMedia(width, height);
        }

        /// <summary>
        /// Возвращает медиа-файл по умолчанию
        /// </summary>
        /// <param name="width">Ширина</param>
        /// <param name="height">Высота</param>
        /// <returns></returns>
        protected virtual ActionResult GetDefaultMedia(int? width, int? height)
        {
            
            // The default picture sits at default/noimage.png under the upload path. It is served
            // with no content type, no crop and media id 0.
            var filePath = _httpContext.Server.MapPath(String.Format("{0}/{1}", CmsConfiguration.AssetUploadPath, "default/noimage.png"));

            return GetMedia(filePath, Path.GetFileName(filePath), null, width, height, null);
        }


        /// <summary>
        /// Ворзвращает медиа-файл заданных параметров
        /// </summary>
        /// <param name="filePath">Путь к файлу</param>
        /// <param name="downLoadedFileName">Имя загружаемого файла</param>
        /// <param name="width">Ширина</param>
        /// <param name="height">Высота</param>
        /// <param name="crop">Параметры кадрирования</param>
        /// <returns></returns>
        protected virtual ActionResult GetMedia(string filePath, string downLoadedFileName, string contentType, int? width, int? height, string crop, int mediaId = 0, bool blockFromSearchEngines = false)
        {
            ActionResult result = null;

            try
            {
                // Either dimension triggers resizing, and int.MaxValue is passed for the one that
                // is not given. Example: width 200 with no height calls GetOrResize(path,
                // int.MaxValue, 200, crop). Height comes before width in that call.
                if ((height.HasValue || width.HasValue))
                {
                    bool fileExists;
                    filePath = ImageResizer.GetOrResize(filePath, height.HasValue ? height.Value : int.MaxValue,
                                                                  width.HasValue ? width.Value : int.MaxValue, crop, out fileExists);

                    // When the resizer reports no file, result stays null and the method returns a
                    // 404.
                    if (fileExists)
                    {
                        result = new CmsMediaFileActionResult(_httpContext, mediaId, filePath, downLoadedFileName, width, height, contentType) {BlockFromSearchEngines = blockFromSearchEngines} ;
                    }
                }
                else
                {
                    // Without dimensions, the path is served as given with no existence check
                    // here. GetMediaFile checks it before calling.
                    result = new CmsMediaFileActionResult(_httpContext, mediaId, filePath, downLoadedFileName, width, height, contentType) { BlockFromSearchEngines = blockFromSearchEngines };
                }
            }
            catch
            { }

            // Every exception from resizing or from building the result is swallowed above, so a
            // failure also ends here as a 404.
            return result ?? new HttpNotFoundResult(); ;
        }
    }
}
