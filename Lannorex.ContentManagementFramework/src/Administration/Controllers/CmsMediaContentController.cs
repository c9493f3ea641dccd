/*
 * Admin MVC controller for the content items that belong to a media record. It shows the add and
 * edit pages, saves posted content through CmsMediaContentService, uploads files (optionally in
 * chunks) through FileUploader, and deletes content in bulk. Deletion runs from Action through
 * _Delete, which removes the stored main file before the record, and then calls DeleteMediaFile.
 * Most actions return to the cmsmedia "Get" page of the owning media, or to the cmsmedia index
 * when no media id is known, and Add answers Ajax posts with JSON instead of a redirect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;

using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Класс контроллера отвечает за операции с Контентом в ЦМС.
    /// </summary>
    public class CmsMediaContentController : CmsAdminController
    {
        /// <summary>
        /// Created once per controller instance in the constructor; every read, add, save and
        /// remove in this controller goes through it.
        /// </summary>
        private readonly CmsMediaContentService _mediaContentService;

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public CmsMediaContentController()
            : base()
        {
            _mediaContentService = new CmsMediaContentService();
        }

        #endregion

        #region Реализация абстрактных методов

        /// <summary>
        /// Метод "удаление записи Контента по Id".
        /// </summary>
        /// <param name="id">Id Контента.</param>
        protected override bool _Delete(int id)
        {
            // The record is loaded first so its main file can be removed before the record. When
            // the record is not found or has no main file, only Remove(id) runs, and the method
            // returns true in every case.
            CmsMediaContent content = _mediaContentService.FindOne(id);
            if (content != null && content.MainFile != null)
            {
                FileManager.Remove(content.MainFile);
            }
            _mediaContentService.Remove(id);
            return true;
        }

        #endregion

        #region Действия
        /// <summary>
        /// Отображает начальную страницу.
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        #region Добавление Контента

        /// <summary>
        /// Метод отображает страницу добавления Контента.
        /// </summary>
        public ActionResult Add(int? id)
        {
            // With no id the page offers a way back to the media list; Add(5) sets BackToMedia to
            // false and MediaContentId to 5.
            ViewBag.BackToMedia = !id.HasValue;
            
            if(id.HasValue)
                ViewBag.MediaContentId = id.Value;
            // All tags are loaded so the view can offer them for selection.
            ViewBag.Tags = new BusinessServiceFacade<CmsMediaContentTag, int>().FindAll();
            return View();
        }

        /// <summary>
        /// Метод добавляет Контент в БД.
        /// </summary>
        /// <param name="model">Модель.</param>
        [HttpPost]
        public ActionResult Add(CmsAdminMediaContentModel model)
        {
            ActionResult result = null;
            // Built before validation so that both the success JSON and the error JSON carry it.
            // MediaId 7 gives the "Get" URL with id 7, and a MediaId of 0 or less gives the media
            // index URL.
            string mediaUrl = model != null && model.MediaId > 0
                                  ? Url.Action("Get", "cmsmedia", new {id = model.MediaId})
                                  : Url.Action("index", "cmsmedia");
            var error = string.Empty;
            if (model != null)
            {
                if (ModelState.IsValid)
                {
                    // Every entry in Contents is added under the same media id in one call.
                    _mediaContentService.AddMany(model.Contents, model.MediaId);
                    // The Ajax reply sends the specific media URL, while a plain post redirects to
                    // the media index.
                    result = Request.IsAjaxRequest() ? (ActionResult)Json(new { code = 1, redirectUrl = mediaUrl }) : RedirectToAction("index", "cmsmedia");
                }
                else
                {
                    // Joins every model state error into one string, using the exception message
                    // when an error has one; errors "A" and "B" become "A B".
                    error = ModelState.SelectMany(p => p.Value.Errors).Select(p => p.Exception != null ? p.Exception.Message : p.ErrorMessage).Aggregate((working, next) => (string.Format("{0} {1}", working, next)));
                }
            }
            else
            {
                error = "Model is empty";
            }
            // result is set only on success. Otherwise an Ajax request gets the error text with
            // the redirect URL, and a plain request gets an empty response.
            return result ?? ((Request.IsAjaxRequest()) ? (ActionResult)Json(new { error = error, redirectUrl = mediaUrl }) : (ActionResult)new EmptyResult());
        }

        #endregion

        #region Редактирование контента

        /// <summary>
        /// Метод отображает страницу редактирования Контента.
        /// </summary>
        [HttpGet]
        public ActionResult Edit(int id)
        {
            CmsMediaContent mediaContent = _mediaContentService.FindOne(id);

            // The single stored record is wrapped into a one-element Contents list, so the edit
            // view receives the same model shape that Add posts.
            CmsAdminMediaContent cmsAdminMediaContent = new CmsAdminMediaContent
                                                            {
                                                                Description = mediaContent.Description,
                                                                MetaCode = mediaContent.MetaCode,
                                                                Name = mediaContent.MediaContentName,
                                                                BlockFromSearchEngines = mediaContent.BlockFromSearchEngines,
                                                                Tags = mediaContent.Tags
                                                            };

            CmsAdminMediaContentModel model = new CmsAdminMediaContentModel()
                                                  {
                                                      Contents = new List<CmsAdminMediaContent> { cmsAdminMediaContent },
                                                      MediaId = mediaContent.MediaId,
                                                      Id = id
                                                  };

            SetFolders();
            ViewBag.Tags = new BusinessServiceFacade<CmsMediaContentTag, int>().FindAll();

            return View(model);
        }

        /// <summary>
        /// Метод сохраняет изменения внесенные в Контент.
        /// </summary>
        /// <param name="model">Модель.</param>
        /// <param name="file">Загружаемый файл.</param>
        [HttpPost]
        public ActionResult Edit(CmsAdminMediaContentModel model, HttpPostedFileBase file)
        {
            // The posted Id selects the record that both the file upload and the field changes
            // apply to.
            CmsMediaContent mediaContent = _mediaContentService.FindOne(model.Id);

            // A new file is written over the existing main file by passing that file's Id to
            // Upload. When the record has no main file, the posted file is not uploaded.
            if (file != null && mediaContent.MainFile != null)
            {
                var uploader = new FileUploader(file.FileName, Request.Files, Session);
                uploader.Upload(0, 0, fileId: mediaContent.MainFile.Id);
            }

            // Получаем первый, т.к. контент будет только один (одна связь)
            if (model.Contents != null && model.Contents.Count > 0)
            {
                CmsAdminMediaContent modelContent = model.Contents[0];

                // MediaId is taken from the top-level model rather than from the content entry, so
                // a posted MediaId that differs moves the content to that media.
                mediaContent.MetaCode = modelContent.MetaCode;
                mediaContent.MediaId = model.MediaId;
                mediaContent.MediaContentName = modelContent.Name;
                mediaContent.Description = modelContent.Description;
                mediaContent.BlockFromSearchEngines = modelContent.BlockFromSearchEngines;
                // No Tags posted means no tag is chosen.
                mediaContent.Tags = modelContent.Tags ?? new int[0];

                // The record is saved only when at least one content entry is posted; otherwise
                // only the file upload takes effect.
                _mediaContentService.Save(mediaContent);
            }

            // After an update this is the posted MediaId, so the redirect goes to the media the
            // content now belongs to.
            return RedirectToAction("Get", "CmsMedia", new { id = mediaContent.MediaId });
        }

        #endregion

        #region Загрузка на сервер

        /// <summary>
        /// Метод подгружает страницу со вкладкой для загрузки контента.
        /// </summary>
        public ActionResult UploadFile()
        {
            // Ajax requests get a partial view to embed in the upload tab, and other requests get
            // the full page.
            return (Request.IsAjaxRequest()) ? PartialView() : (ActionResult)View();
        }

        /// <summary>
        /// Метод загружает файл на сервер и синхронизирует его в БД, создавая новый или обновляя существующий образ.
        /// </summary>
        [HttpPost]
        public ActionResult UploadFile(int? chunk, int? chunks, string name)
        {
            var uploader = new FileUploader(name, Request.Files, Session);
            // Missing chunk values default to chunk 0 of 1, so a plain single-part post is handled
            // as one chunk.
            CmsMediaFile file = uploader.Upload(chunk ?? 0, chunks ?? 1);

            // A null result still gives a full reply: success false, fileId 0, an empty fileName,
            // hasPreview false and fileType "unknown". The JSON is sent with a text/plain content
            // type in UTF-8.
            return Json(new
                            {
                                success = (file != null),
                                fileId = (file?.Id) ?? 0,
                                fileName = file?.LinkedFileName ?? String.Empty,
                                hasPreview = file?.IsImage == true,
                                fileType = file?.FileType ?? "unknown",
                                isStyle = false
                            }, "text/plain", Encoding.UTF8);
        }

        #endregion

        #region Действия с контентом

        /// <summary>
        /// Метод отвечает за реализацию действия применяемого к контенту.
        /// </summary>
        /// <param name="model">Модель.</param>
        [HttpPost]
        public ActionResult Action(CmsAdminMediaActionModel model)
        {
            if (model != null
                && !string.IsNullOrEmpty(model.Action))
            {
                // Only "delete" is handled, in any letter case; any other action value falls
                // straight through to the redirect.
                if (model.Action.Equals("delete", StringComparison.OrdinalIgnoreCase))
                {
                    if (model.MediaContent.Any())
                    {
                        int contentId = 0;
                        foreach (string contentValue in model.MediaContent)
                        {
                            // Each entry has the form "id:file", so "12:photo.jpg" deletes content
                            // 12 and then calls DeleteMediaFile with "photo.jpg". Entries that do
                            // not split into exactly two non-empty parts are skipped, and when the
                            // id does not parse, DeleteMediaFile still runs for the file part.
                            string[] data = contentValue.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                            if (data.Length == 2)
                            {
                                if (int.TryParse(data[0], out contentId))
                                {
                                    _Delete(contentId);
                                }
                                DeleteMediaFile(data[1]);
                            }
                        }
                    }
                }
            }
            // Returns to the page of the media whose id was posted, or to the media index when no
            // model was bound.
            return model != null
                       ? RedirectToAction("get", "cmsmedia", new {id = model.Id})
                       : RedirectToAction("index", "cmsmedia");
        }

        #endregion

        #endregion
    }
}
