/*
 * Serves a media file from disk with conditional-GET support. ExecuteResult builds an ETag from
 * the media id, the optional width and height and the file's last write time. It answers 304 when
 * the client's validators still match, and otherwise sends the headers and the file body through
 * the base FilePathResult.
 */
namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Web;
	using System.Web.Mvc;

	using Lannorex.ContentManagementFramework.DataAccess;
	using Lannorex.ContentManagementFramework.Domain;
	using Lannorex.DomainFramework.Common;

	/// <summary>
	/// Файловый результат действия CMS
	/// </summary>
	public class CmsMediaFileActionResult : FilePathResult
	{
		private HttpContextBase _httpContext;
		private readonly string _filePath;

		private int _mediaId;
		private int? _width;
		private int? _height;

		/// <summary>
		/// Создает файловый результат действия CMS
		/// </summary>
		/// <param name="httpContext">Контекст запроса CMS</param>
		/// <param name="mediaId">Идентификатор файлового ресурса CMS</param>
		/// <param name="filePath">Путь к файлу</param>
		/// <param name="fileDownloadName">Имя загрузки файла</param>
		/// <param name="width">Ширина</param>
		/// <param name="height">Высота</param>
		/// <param name="contentType">Тип контента</param>
		public CmsMediaFileActionResult(HttpContextBase httpContext, int mediaId, string filePath, string fileDownloadName, int? width, int? height, string contentType = "image/jpeg")
			: base(filePath, contentType ?? "image/jpeg")
		{
			// A null content type falls back to image/jpeg in the base call. The stored context is
			// required because ExecuteResult writes to it, not to the controller context it
			// receives.
			Guard.ArgumentNotNull(httpContext, "httpContext");
			this._httpContext = httpContext;
			this._filePath = filePath;
			this._mediaId = mediaId;
			this._width = width;
			this._height = height;
			this.FileDownloadName = fileDownloadName;
		}

		/// <summary>
		/// Булево значение: содержит ли результат файл появляющийся в поиске или нет
		/// </summary>
		public bool BlockFromSearchEngines { get; set; }

		/// <summary>
		/// Обработать результат в блоке действий CMS
		/// </summary>
		/// <param name="context">Контент контроллера</param>
		public override void ExecuteResult(ControllerContext context)
		{
			// guard check
			if (!File.Exists(_filePath))
			{
				// A missing file yields a bare 404 with no body and no cache headers.
				_httpContext.Response.StatusCode = 404;
				return;
			}

			var file = new FileInfo(_filePath);
			var lastWriteTime = file.LastWriteTimeUtc;

			// Example: media 5, file ticks 100, width 200 and no height give "5:100:200" after
			// quoting, so any change to the file time or the requested size changes the tag.
			var etag = string.Format("{0}:{1}", _mediaId, lastWriteTime.Ticks);
			if (_width.HasValue)
			{
				etag = string.Format("{0}:{1}", etag, _width.Value);
			}

			if (_height.HasValue)
			{
				etag = string.Format("{0}:{1}", etag, _height.Value);
			}

			etag = string.Format("\"{0}\"", etag);

			bool updatedResource = true;

			// If-None-Match takes precedence. When it is present but does not equal the tag
			// exactly, If-Modified-Since is not checked and the full file is sent.
			if (_httpContext.Request.Headers["If-None-Match"] != null)
			{
				if (_httpContext.Request.Headers["If-None-Match"].Equals(etag, StringComparison.Ordinal))
				{
					updatedResource = false;
					_httpContext.Response.StatusCode = 304;
					_httpContext.Response.Cache.SetETag(etag);
					if (_httpContext.Request.Headers["If-Modified-Since"] != null)
					{
						_httpContext.Response.Cache.SetLastModified(lastWriteTime);
					}
				}
			}
			else if (_httpContext.Request.Headers["If-Modified-Since"] != null)
			{
				DateTime pageLastModified = DateTime.MaxValue;
				if (DateTime.TryParse(_httpContext.Request.Headers["If-Modified-Since"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out pageLastModified))
				{
					// HTTP dates carry whole seconds while the file time has ticks, so a
					// difference under one second counts as unchanged.
					if (Math.Abs((lastWriteTime - pageLastModified).TotalSeconds) < 1)
					{
						updatedResource = false;
						_httpContext.Response.StatusCode = 304;
						_httpContext.Response.Cache.SetLastModified(lastWriteTime);
					}
				}
			}

			// This header is added on both the 304 and the full response.
			if (BlockFromSearchEngines)
			{
				_httpContext.Response.AddHeader("X-Robots-Tag", "noindex");
			}

			// A 304 leaves the body empty, so the full headers and the file are written only here.
			if (updatedResource)
			{
				var fileLength = file.Length;
				var fileNameInfo = fileLength.ToString();

				_httpContext.Response.ContentType = ContentType;
				_httpContext.Response.AppendHeader("Content-Disposition", string.Format("inline; filename=\"{0}\"; size={1}", FileDownloadName, fileNameInfo));
				_httpContext.Response.AppendHeader("Content-Length", fileNameInfo);
				_httpContext.Response.Cache.SetCacheability(HttpCacheability.ServerAndPrivate);
				_httpContext.Response.Cache.SetRevalidation(HttpCacheRevalidation.AllCaches);
				_httpContext.Response.Cache.SetLastModified(lastWriteTime);
				_httpContext.Response.Cache.SetETag(etag);
				_httpContext.Response.Cache.SetOmitVaryStar(true);

				WriteFile(_httpContext.Response);
			}
		}
	}
}
