using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Models;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    /// <summary>
    /// Хелпер для построения целевых областей ссылок навигации или меню
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class CmsPageNavigationHtmlHelperExtension
    {
        /// <summary>
        /// Инициализация области навигации
        /// </summary>
        /// <param name="htmlHelper">Помощник html</param>
        /// <param name="htmlAttributes">Аттрибуты тега</param>
        /// <returns></returns>
        public static CmsPageNavigation PageNavigation(this HtmlHelper htmlHelper, object htmlAttributes = null)
        {
            // The attributes go straight to the navigation component; null is the default.
            return new CmsPageNavigation(htmlHelper).Attributes(htmlAttributes);
        }

        /// <summary>
        /// Получить текущую страницу, которая определяется в контексте
        /// </summary>
        /// <returns>Текущая страница</returns>
        public static CmsPage CurrentContextPage(this HtmlHelper htmlHelper)
        {
            // The current page comes from the ICmsContext resolved through the service locator,
            // not from the helper's view context.
            return DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextPage;
        }

        /// <summary>
        /// Поиск страницы по идентификатору
        /// </summary>
        /// <param name="htmlHelper">Помощник html</param>
        /// <param name="pageId">Пуличный Id страницы (Id, видимый пользователя)</param>
        /// <returns>Страница Cms</returns>
        ///<obsolete>Use GetPageByPageKey method</obsolete>
        [System.Obsolete("Use GetPageByPageKey method")]
        public static CmsPage GetPageByPublicId(this HtmlHelper htmlHelper, int pageId)
        {
            // A new service is created on every call; nothing is cached between lookups.
            var service = new CmsPageService();
            return service.FindByPublicId(pageId);
        }

        /// <summary>
        /// Поиск страницы по ключу
        /// </summary>
        /// <param name="htmlHelper">Помощник html</param>
        /// <param name="pageKey">Ключ страницы</param>
        /// <returns>Страница Cms</returns>
        public static CmsPage GetPageByPageKey(this HtmlHelper htmlHelper, string pageKey)
        {
            var service = new CmsPageService();
            return service.FindByPageKey(pageKey);
        }

        /// <summary>
        /// Поиск родительской страницы по структурной иерархии
        /// </summary>
        /// <param name="htmlHelper">Помощник html</param>
        /// <param name="pageId">Идентификатор страницы</param>
        /// <param name="level">Уровень поиска согласно иерархической модели</param>
        /// <returns>Страница Cms</returns>
        public static CmsPage GetParentPage(this HtmlHelper htmlHelper, int pageId, int level)
        {
            // Pages are fetched with the false flag, as in GetParentPages.
            IEnumerable<CmsPage> pages = htmlHelper.GetParentPages(pageId);

            // The first parent whose PageLevel equals level is returned, or null when none
            // matches.
            return pages.FirstOrDefault(p => p.PageLevel == level);
        }

        /// <summary>
        /// Поиск всех родительских страниц по структурной иерархии
        /// </summary>
        /// <param name="htmlHelper">Помощник html</param>
        /// <param name="pageId">Идентификатор страницы</param>
        /// <returns>Упорядоченый список пользовательских страниц</returns>
        public static IEnumerable<CmsPage> GetParentPages(this HtmlHelper htmlHelper, int pageId)
        {
            var service = new CmsPageService();
            // The false flag is passed unchanged, and the result comes back in the service's own
            // order.
            return service.GetParentsPages(pageId, false);
        }
    }
}
