using System.IO;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Базовый класс для создания Controller
    /// </summary>
    public abstract class CmsBaseApplicationController : PageNotFoundHandledController
    {
        /// <summary>
        /// Serves the main file of the media content with the given code, as GetMediaFileById does.
        /// </summary>
        public virtual ActionResult GetMediaContentByCode(string code, int? w, int? h)
        {
            var content = new CmsMediaContentService().FindAll().FirstOrDefault(c => c.MetaCode == code && c.MainFile != null);
            return content != null ? GetMediaFileById(content.MainFile.Id, w, h) : HttpNotFound();
        }

        /// <summary>
        /// Возвращает медиа-файл по его ключу
        /// </summary>
        /// <param name="id">Ключ</param>
        /// <param name="w">Ширина</param>
        /// <param name="h">Высота</param>
        /// <param name="crop">Параметры кадрирования</param>
        /// <returns></returns>
        public virtual ActionResult GetMediaFileById(int id, int? w, int? h, string crop = "")
        {
            return new MediaFileHandler(HttpContext).GetMediaFile(id, w, h, crop);
        }
        
        /// <summary>
        /// Возвращает медиа-файл
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="originalFileName">Исходное имя файла</param>
        /// <param name="contentType">Тип данных медиа-файла</param>
        /// <param name="w">Ширина</param>
        /// <param name="h">Высота</param>
        /// <returns></returns>
        public virtual ActionResult GetMediaFile(string fileName, string originalFileName, string contentType, int? w, int? h)
        {
            return new MediaFileHandler(HttpContext).GetMediaFile(fileName, originalFileName, contentType, w, h, "");
        }

        /// <summary>
        /// Удаляет медиа-файлы с заданным именем и всеми размерами
        /// </summary>
        /// <param name="originalFileName"></param>
        public virtual void DeleteMediaFile(string originalFileName)
        {
            Guard.ArgumentNotEmpty(originalFileName, "originalFileName");

            var files = Directory.EnumerateFiles(HttpContext.Server.MapPath(CmsConfiguration.AssetUploadPath),
                                                 originalFileName, SearchOption.AllDirectories);

            foreach (string file in files)
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
