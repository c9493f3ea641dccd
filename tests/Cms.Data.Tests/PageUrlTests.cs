/*
 * Checks how page addresses are produced without a database. A resolver maps a page to its URL
 * according to its behaviour kind. The URL manager wraps that resolver, answers "/404" for a null
 * page or one without an address, and caches each page's address in the request items under a key
 * built from the page id. Both tests first install a fake context on site 1 so the code has a
 * current site, and the second also registers the resolver in the service locator before calling
 * the manager.
 */
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Xunit;

namespace Cms.Data.Tests
{
    public class PageUrlTests
    {
        /// <summary>
        /// Builds an unsaved page with only an id, a behaviour kind, a URL and an optional redirect
        /// setting; the kind is stored as its integer key.
        /// </summary>
        private static CmsPage Page(int id, CmsPageBehaviourTypeKind kind, string url, CmsRedirectPageSetting redirect = null)
        {
            return new CmsPage { Id = id, PageBehaviourTypeKey = (int)kind, PageUrl = url, RedirectSetting = redirect };
        }

        [Fact]
        public void Resolver_gives_content_and_redirect_pages_their_address()
        {
            FakeContext.Install(new CmsSite { Id = 1, SiteGroupId = 1 });
            var resolver = new DefaultCmsPageUrlResolver();

            Assert.Equal("/about", resolver.GetUrl(Page(1, CmsPageBehaviourTypeKind.Content, "/about")));
            // A navigation-only redirect shows its target; a 301/302 redirect keeps its own address.
            Assert.Equal("http://example.org/",
                resolver.GetUrl(Page(2, CmsPageBehaviourTypeKind.Redirect, "/go",
                    new CmsRedirectPageSetting { Type = PageRedirectKind.PresentOnly, UrlToRedirect = "http://example.org/" })));
            Assert.Equal("/moved",
                resolver.GetUrl(Page(3, CmsPageBehaviourTypeKind.Redirect, "/moved",
                    new CmsRedirectPageSetting { Type = PageRedirectKind.Redirect301, UrlToRedirect = "/new" })));
            // The resolver itself returns null for a null page, unlike the manager's "/404".
            Assert.Null(resolver.GetUrl(null));
        }

        [Fact]
        public void Url_manager_caches_each_page_address_per_request_and_falls_back_to_404()
        {
            var context = FakeContext.Install(new CmsSite { Id = 1, SiteGroupId = 1 });
            DependencyServiceLocator.Current.Register<ICmsPageUrlResolver>(new DefaultCmsPageUrlResolver());

            Assert.Equal("/404", CmsUrlManager.GetUrlByPage(null));
            Assert.Equal("/404", CmsUrlManager.GetUrlByPage(Page(4, CmsPageBehaviourTypeKind.Content, "")));
            // The page with an empty URL falls back like the null one, and nothing is cached for
            // it: no "CmsPageUrl::4" item is left behind.
            Assert.False(context.ContextItems.Contains("CmsPageUrl::4"));

            // The second call below passes a page with the same id 5 but the URL "/changed" and
            // still gets "/news", so the cached entry is keyed by id alone.
            Assert.Equal("/news", CmsUrlManager.GetUrlByPage(Page(5, CmsPageBehaviourTypeKind.Content, "/news")));
            // The second lookup of the page in the same request answers from the request items.
            Assert.Equal("/news", CmsUrlManager.GetUrlByPage(Page(5, CmsPageBehaviourTypeKind.Content, "/changed")));
        }
    }
}
