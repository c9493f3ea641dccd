/*
 * Resolves the current site, user and page for a CMS request and caches each in the request's
 * HttpContext.Items, so later reads in the same request skip the service lookups. ContextSite
 * depends on IsInAdministrationArea. In the admin area it also depends on ContextUser, whose
 * stored meta value picks among the sites that user may access; elsewhere the Host header chooses
 * the site. ContextPage is looked up by URL path, and only published pages are kept. All state
 * lives in the request context returned by CurrentContext, so values never carry over between
 * requests.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.SystemFacade.Exceptions;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    public class DefaultCmsContext : ICmsContext, IMapPath
    {
        /// <summary>
        /// Keys under which resolved objects are cached in the request's Items dictionary.
        /// </summary>
        private static readonly string CMS_SITE = "CmsSite";
        private static readonly string CMS_USER = "CmsUser";
        private static readonly string CMS_PAGE = "CmsPage";
        /// <summary>
        /// Key of the user meta value that remembers which site was last selected in the admin
        /// area.
        /// </summary>
        private static readonly string CONTEXT_CMS_SITE_ID = "ContextCmsSiteId";

        /// <summary>
        /// The constructor creates its own service instances and sets UseBuiltInFlow to true, even
        /// though the backing field defaults to false.
        /// </summary>
        public DefaultCmsContext()
        {
            _siteService = new CmsSiteService();
            _userService = new CmsUserInformationService();
            _pageService = new CmsPageService();
            _currentContext = null;
            UseBuiltInFlow = true;
        }

        private CmsSiteService _siteService = null;
        private CmsUserInformationService _userService = null;
        private CmsPageService _pageService = null;
        private HttpContextBase _currentContext = null;

        private bool _useBuiltInFlow = false;

        protected CmsSiteService SiteService
        {
            get { return _siteService; }
        }

        public virtual HttpContextBase CurrentContext
        {
            // Without an assigned context this wraps HttpContext.Current anew on each read;
            // caching still works because every wrapper exposes the same underlying Items
            // dictionary.
            get { return _currentContext == null ? new HttpContextWrapper(HttpContext.Current) : _currentContext; }
            set { _currentContext = value; }
        }

        public virtual CmsSite ContextSite
        {
            get
            {
                CmsSite result = null;

                HttpContextBase context = CurrentContext;
                if (context.Items.Contains(CMS_SITE))
                {
                    result = context.Items[CMS_SITE] as CmsSite;
                }
                else
                {
                    // The configured site id is the fallback whenever no better choice is found.
                    int siteId = CmsConfiguration.SiteId;

                    if (IsInAdministrationArea) // Administration part of application must support working with many sites. 
                    {
                        // ReSharper disable PossibleMultipleEnumeration
                        int contextSiteIdFromMeta = ContextUser.GetMetaValue<int>(CONTEXT_CMS_SITE_ID);
                        var availableSites = SiteService.FindAvailableByUser(ContextUser);
                        // A stored id of 0 counts as no choice. Example: stored id 7 with
                        // available sites 3 and 5 fails this check, so the first available site,
                        // 3, is used. With no available sites the configured id stays.
                        if (contextSiteIdFromMeta != 0 && availableSites.Any(e => e.Id == contextSiteIdFromMeta))
                        {
                            siteId = contextSiteIdFromMeta;
                        }
                        else if (availableSites.Any())
                        {
                            siteId = availableSites.FirstOrDefault().Id;
                        }
                        // ReSharper restore PossibleMultipleEnumeration
                        
                        result = _siteService.FindOne(siteId);
                    }
                    else
                    {
                        // Public requests pick the site by the Host header and fall back to the
                        // configured site id when no site matches that host name.
                        string currentHostName = CurrentContext.Request.Headers["Host"];
                        result = SiteService.FindByHostname(currentHostName) ?? _siteService.FindOne(siteId);
                    }

                    // Only a found site is cached; a missing site throws SiteNotDefinedException
                    // instead of returning null.
                    if (result != null)
                    {
                        context.Items.Add(CMS_SITE, result);
                    }
                    else
                    {
                        throw new SiteNotDefinedException();
                    }
                }

                return result;
            }
            set
            {
                HttpContextBase context = CurrentContext;
                // A null value is ignored, leaving any cached site in place.
                if (value != null)
                {
                    // In the admin area the choice is also saved to the user's meta, so the getter
                    // picks the same site on later requests.
                    if (IsInAdministrationArea)
                        ContextUser.SetMetaValue(CONTEXT_CMS_SITE_ID, value.Id, true);

                    if (context.Items.Contains(CMS_SITE))
                    {
                        context.Items[CMS_SITE] = value;
                    }
                    else
                    {
                        context.Items.Add(CMS_SITE, value);
                    }
                }
            }
        }

        public virtual CmsUser ContextUser
        {
            get
            {
                // Anonymous users are not cached, so every read during an unauthenticated request
                // repeats the principal check and returns a new anonymous instance.
                CmsUser result = new CmsAnonimousUser();

                HttpContextBase context = CurrentContext;
                if (context.Items.Contains(CMS_USER))
                {
                    result = context.Items[CMS_USER] as CmsUser;
                }
                else
                {
                    var currentPrincipal = context.User;
                    if (currentPrincipal != null && currentPrincipal.Identity.IsAuthenticated)
                    {
                        // Only a user record that carries a logged-in user is cached; otherwise
                        // the anonymous default is returned.
                        CmsUserInformation info = _userService.GetUserInformationByLoginName(currentPrincipal.Identity.Name, true);
                        if (info != null && info.LoggedInUser != null)
                        {
                            result = info.LoggedInUser;
                            context.Items.Add(CMS_USER, result);
                        }
                    }
                }

                return result;
            }
        }

        public virtual CmsPage ContextPage
        {
            get
            {
                CmsPage result = null;

                HttpContextBase context = CurrentContext;
                // вытаскивает страницу из HttpContextItems
                if (context.Items.Contains(CMS_PAGE))
                {
                    result = context.Items[CMS_PAGE] as CmsPage;
                }
                    // загружает страницу по URL если она не была загружена ранее
                else
                {
                    // For a POST the page comes from the referrer's path, that is the page that
                    // submitted the request. A POST without a referrer yields no page.
                    string currentPageUrl = context.Request.RequestType != "POST"
                                                ? context.Request.Url.AbsolutePath
                                                : (context.Request.UrlReferrer != null ? context.Request.UrlReferrer.AbsolutePath : null);
                    if (!string.IsNullOrEmpty(currentPageUrl))
                    {
                        result = _pageService.GetPageByUrl(currentPageUrl);
                        if (result != null)
                        {
                            // Unpublished pages are treated as not found; because null is not
                            // cached, the URL lookup runs again on each read.
                            result = result.IsCurrentlyPublished ? result : null;
                        }
                    }
                    if (result != null)
                    {
                        context.Items.Add(CMS_PAGE, result);
                    }
                }

                return result;
            }
            set
            {
                HttpContextBase context = CurrentContext;
                // As with ContextSite, null is ignored and an existing cached page stays.
                if (value != null)
                {
                    if (context.Items.Contains(CMS_PAGE))
                    {
                        context.Items[CMS_PAGE] = value;
                    }
                    else
                    {
                        context.Items.Add(CMS_PAGE, value);
                    }
                }
            }
        }

        public virtual IDictionary ContextItems
        {
            get { return CurrentContext.Items; }
        }

        public virtual bool IsInAdministrationArea
        {
            // Matches any raw URL beginning with /admin regardless of case, for example
            // /Admin/pages.
            get { return CurrentContext.Request.RawUrl.StartsWith("/admin", StringComparison.OrdinalIgnoreCase); }
        }

        public virtual string MapPath(string path)
        {
            // Empty paths are rejected before they reach the server's path mapping.
            Guard.ArgumentNotEmpty(path, "path");

            return CurrentContext.Server.MapPath(path);
        }

        public bool UseBuiltInFlow
        {
            get { return _useBuiltInFlow; }
            set { _useBuiltInFlow = value; }
        }

        public DateTime CurrentDateTime
        {
            // Local server time, not UTC, read fresh on each access.
            get { return DateTime.Now; }
        }
    }
}
