using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    [ComVisible(false)]
    public class CmsUrlManager
    {
        private static readonly CmsPageService cmsPageService = new CmsPageService();
        /// <summary>
        /// Предопределенный Url, ссылающийся на страницу "Не найдена"
        /// </summary>
        public const string PreDefinedfinedPageNotFoundUrl = "/404";


        /// <summary>
        /// Получение Url страницы по ее идентификатору.
        /// </summary>
        /// <param name="pageId">Идентификатор страницы.</param>        
        /// <returns>Url страницы, если pageId найден. Иначе - константное значение "/404"</returns>
        public static string GetUrlByPageId(int pageId)
        {
            // An unknown id gives a null page, which GetUrlByPage turns into "/404".
            return GetUrlByPage(cmsPageService.FindOne(pageId));
        }

        /// <summary>
        /// Получение Url страницы по ее публичному идентификатору.
        /// </summary>
        /// <param name="publicPageId">Указатель на страницу (если не определен, будет возвращен константный Url указывающий на страницу "/404")</param>        
        /// <returns>Url страницы, если pageId найден. Иначе - константное значение "/404"</returns>
        public static string GetUrlByPagePublicId(int publicPageId)
        {
            return GetUrlByPage(cmsPageService.FindByPublicId(publicPageId));
        }

        /// <summary>
        /// Получение Url страницы по ключу страницы.
        /// </summary>
        /// <param name="pageKey">Ключ страницы.</param>
        /// <returns>Url страницы, если pageId найден. Иначе - константное значение "/404"</returns>
        public static string GetUrlByPageKey(string pageKey)
        {
            return GetUrlByPage(cmsPageService.FindByPageKey(pageKey));
        }

        /// <summary>
        /// Получение Url страницы по данной объекту страницы.
        /// </summary>
        /// <param name="page">Страница (если не определен, будет возвращен константный Url указывающий на страницу "/404")</param>
        /// <returns>Url страницы, если pageId найден. Иначе - константное значение "/404"</returns>
        public static string GetUrlByPage(CmsPage page)
        {
            string result = PreDefinedfinedPageNotFoundUrl;

            if (page != null)
            {
                // Results are cached per context under "CmsPageUrl::" plus the page id, so one
                // page resolves its address only once for each context.
                var ctx = DependencyServiceLocator.Current.GetInstance<ICmsContext>();
                string url;
                string cacheKey = "CmsPageUrl::" + page.Id;

                if (ctx.ContextItems.Contains(cacheKey))
                {
                    // ToString is used because context items are stored untyped; only non-empty
                    // strings are ever written under this key.
                    result = ctx.ContextItems[cacheKey].ToString();
                }
                else
                {
                    url = DependencyServiceLocator.Current.GetInstance<ICmsPageUrlResolver>().GetUrl(page);

                    // Empty or null results are not cached, so a page that cannot be resolved is
                    // looked up again on every call and returns "/404".
                    if (!string.IsNullOrEmpty(url))
                    {
                        ctx.ContextItems[cacheKey] = url;

                        result = url;
                    }
                }
            }
            return result;
        }
    }
}
