using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.BizFacade.Services;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Route of the public CMS pages: a request whose path is the URL of a page (as listed by
    /// cms_sp_PageGetRoutes) goes to CmsBaseFrontEnd.Index. The URLs are read once and kept until
    /// ClearByDependency or UpdateRoutes.
    /// </summary>
    public class CmsRoute : RouteBase
    {
        private static readonly object _syncRoot = new object();

        private static volatile HashSet<string> _pageUrls;

        /// <summary>
        /// Reads the page URLs again now.
        /// </summary>
        public static void UpdateRoutes()
        {
            var urls = new HashSet<string>(
                new CmsPageService().GetPageRoutes()
                    .Where(p => !string.IsNullOrEmpty(p.PageUrl))
                    .Select(p => Normalize(p.PageUrl)),
                StringComparer.OrdinalIgnoreCase);
            lock (_syncRoot)
            {
                _pageUrls = urls;
            }
        }

        /// <summary>
        /// Forgets the page URLs, so the next request reads them again (after pages changed).
        /// </summary>
        public static void ClearByDependency()
        {
            lock (_syncRoot)
            {
                _pageUrls = null;
            }
        }

        public override RouteData GetRouteData(HttpContextBase httpContext)
        {
            if (_pageUrls == null)
            {
                UpdateRoutes();
            }

            var path = Normalize(httpContext.Request.AppRelativeCurrentExecutionFilePath.Substring(1) + httpContext.Request.PathInfo);
            if (!_pageUrls.Contains(path))
            {
                return null;
            }

            var data = new RouteData(this, new MvcRouteHandler());
            data.Values["controller"] = "CmsBaseFrontEnd";
            data.Values["action"] = "Index";
            data.DataTokens["Namespaces"] = new[] { typeof(CmsBaseFrontEndController).Namespace };
            data.DataTokens["UseNamespaceFallback"] = false;
            return data;
        }

        public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
        {
            return null;
        }

        /// <summary>
        /// "/about/" and "about" both become "/about".
        /// </summary>
        private static string Normalize(string url)
        {
            return "/" + url.Trim('/');
        }
    }
}
