using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.Common;
using Locator = Lannorex.DomainFramework.Common.Locator.DependencyServiceLocator;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	/// <summary>
	/// Набор хелперов для View
	/// </summary>
	public static class UIHtmlHelpers
	{
		/// <summary>
		/// Ссылка на глобальный файл для JavaScript или custom cdnUrl
		/// </summary>
		/// <param name="helper">Текущий хелпер</param>
		/// <param name="fileName">Имя файла</param>
		/// <returns>Строка пути</returns>
		public static String JsGlobal(this HtmlHelper helper, String fileName)
		{
			return JsGlobal(helper, fileName, string.Empty);
		}

		/// <summary>
		/// Ссылка на глобальный файл для JavaScript или custom cdnUrl
		/// </summary>
		/// <param name="helper">Текущий хелпер</param>
		/// <param name="fileName">Имя файла</param>
		/// <param name="cdnUrl">Переменная для подключения CDN</param>
		/// <returns>Строка пути</returns>
		public static String JsGlobal(this HtmlHelper helper, String fileName, String cdnUrl)
		{
			return JsGlobalFrom(helper, string.Empty, fileName, cdnUrl);
		}

		/// <summary>
		/// Ссылка на глобальный файл для JavaScript или custom cdnUrl
		/// </summary>
		/// <param name="helper">Текущий хелпер</param>
		/// <param name="virtualDirectory">Виртуальный каталог</param>
		/// <param name="fileName">Имя файла</param>
		/// <returns>Строка пути</returns>
		public static String JsGlobalFrom(this HtmlHelper helper, String virtualDirectory, String fileName)
		{
			return JsGlobalFrom(helper, virtualDirectory, fileName, string.Empty);
		}

		/// <summary>
		/// Ссылка на глобальный файл для JavaScript или custom cdnUrl
		/// </summary>
		/// <param name="helper">Текущий хелпер</param>
		/// <param name="virtualDirectory">Виртуальный каталог</param>
		/// <param name="fileName">Имя файла</param>
		/// <param name="cdnUrl">Переменная для подключения CDN</param>
		/// <returns>Строка пути</returns>
		public static String JsGlobalFrom(
			this HtmlHelper helper, String virtualDirectory, String fileName, String cdnUrl)
		{
			Guard.ArgumentNotNull(helper, "helper");
			Guard.ArgumentNotEmpty(fileName, "fileName");

			// The CDN address wins only when debugging is off and cdnUrl has text; in debug mode
			// or with a blank cdnUrl the local path is built, e.g.
			// "/admin/assets/js/global/app.js" for directory "admin", or
			// "/assets/js/global/app.js" with no directory.
			return !(helper.ViewContext.HttpContext.IsDebuggingEnabled || string.IsNullOrWhiteSpace(cdnUrl))
				? cdnUrl
				: !string.IsNullOrWhiteSpace(virtualDirectory)
					? String.Format("/{0}/assets/js/global/{1}", virtualDirectory, fileName)
					: String.Format("/assets/js/global/{0}", fileName);
		}

		/// <summary>
		/// Преобразовать относительный путь в абсолютный относительно текущего запроса
		/// </summary>
		/// <param name="helper">Текущий хелпер</param>
		/// <param name="url">Строка относительного пути</param>
		/// <returns>Строка пути</returns>
		public static String RelativePathToAbsolute(this HtmlHelper helper, String url)
		{
			Guard.ArgumentNotNull(helper, "helper");
			Guard.ArgumentNotNull(url, "url");
			
			var uri = helper.ViewContext.HttpContext.Request.Url;
			return new Uri(uri, url).AbsoluteUri;
		}

		/// <summary>
		/// Вывод редактируемого элемента страницы - ModulePart
		/// </summary>
		/// <param name="helper">Текущий хелпер</param>
		/// <param name="pageControl">Контрол страницы</param>
		/// <returns>Сгенерированный HTML</returns>
		public static IHtmlString PageControlEditor(this HtmlHelper helper, CmsPageControl pageControl)
		{
			Guard.ArgumentNotNull(helper, "helper");
			Guard.ArgumentNotNull(pageControl, "pageControl");

			MvcHtmlString content = null;
			try
			{
				// Control kinds not listed here fall through with content left null, so the caller
				// receives null rather than markup.
				switch (pageControl.CommonPageControlType)
				{
					case PageControlTypeKind.MvcPartial:
					case PageControlTypeKind.ModulePart:
						// The parameters are read dynamically, so a missing member is reported
						// only at run time and lands in the catch below.
						dynamic moduleParameters = pageControl.GetCmsMvcPartialControlParameters();
						content =
							helper.Partial("MvcPartialEditor",
								new CmsMvcPartialAdministrationModel
								{
									PageControlId = pageControl.Id,
									PartialViewName = moduleParameters.PartialViewName,
									PartialAdministrationViewName = moduleParameters.PartialAdministrationViewName,
									PartialModelType = moduleParameters.PartialModelType,
									PartialViewModel = moduleParameters.PartialViewModel,
									ModuleId = moduleParameters.ModuleId,
									ModuleName = moduleParameters.ModuleName,
									ModuleDescription =
										pageControl.CommonPageControlType == PageControlTypeKind.ModulePart
											? moduleParameters.ModuleDescription
											: null
								});
						break;
					case PageControlTypeKind.MvcAction:
					case PageControlTypeKind.ContentModule:
						dynamic queryParameters = pageControl.GetCmsMvcPartialControlParameters();
						content =
							helper.Partial("MvcActionEditor",
								new CmsMvcPartialAdministrationModel
								{
									PageControlId = pageControl.Id,
									ActionController = queryParameters.ActionController,
									ActionName = queryParameters.ActionName,
									PartialAdministrationViewName = queryParameters.PartialAdministrationViewName,
									PartialModelType = queryParameters.PartialModelType,
									PartialViewModel = queryParameters.PartialViewModel
								});
						break;
				}
			}
			catch (Exception ex)
			{
				// Any failure while building the editor, including a missing member on the dynamic
				// parameters, is rendered as an error block for this control instead of breaking
				// the whole page; the inner exception text is appended when present.
				content =
					helper.Partial("ErrorInPageControl",
						new { PageControlId = pageControl.Id, ErrorMessage = ex.InnerException != null ? String.Format("{0} : {1}", ex.Message, ex.InnerException) : ex.Message }
						.ToExpando());
			}
			return content;
		}

		/// <summary>
		/// Получить текущего пользователя
		/// </summary>
		/// <param name="request">Реквест</param>
		/// <returns>Пользователь</returns>
		public static CmsUser CurrentUser(this HttpRequestBase request)
		{
			Guard.ArgumentNotNull(request, "request");

			// The user comes from the registered ICmsContext, not from the request; the request is
			// checked only so the helper is called on a live one.
			return Locator.Current.GetInstance<ICmsContext>().ContextUser;
		}

		/// <summary>
		/// Получить текущий сайт
		/// </summary>
		/// <param name="request">Реквест</param>
		/// <returns>Текущий сайт</returns>
		public static CmsSite CurrentSite(this HttpRequestBase request)
		{
			Guard.ArgumentNotNull(request, "request");

			return Locator.Current.GetInstance<ICmsContext>().ContextSite;
		}

		/// <summary>
		/// Получить строку http://хост сайта
		/// </summary>
		/// <param name="request">Реквест</param>
		/// <returns>Строка http://хост сайта</returns>
		public static String CurrentHost(this HttpRequestBase request)
		{
			Guard.ArgumentNotNull(request, "request");

			CmsSite site = request.CurrentSite();
			// With no domain list, or an empty one, the application path is returned instead of a
			// host string.
			if (site.Domains == null)
			{
				return request.ApplicationPath;	
			}
			CmsDomain domain = site.Domains.FirstOrDefault();
			// Only the first domain is used, and the scheme is always "http".
			return domain != null
				? String.Format("http://{0}", domain.Hostname)
				: request.ApplicationPath;
		}

		/// <summary>
		/// Создать список доступных пользователю сайтов
		/// </summary>
		/// <param name="request">Реквест</param>
		/// <returns>Коллекция сайтов</returns>
		public static System.Collections.Generic.IEnumerable<CmsSite> AvailableSitesForCurrentUser(this HttpRequestBase request)
		{
			Guard.ArgumentNotNull(request, "request");
			// The site list depends on the context user, so it is only as current as
			// ICmsContext.ContextUser.
			var s = new CmsSiteService().FindAvailableByUser(request.CurrentUser());
			return s;
		}
	}
}
