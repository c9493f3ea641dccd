/*
 * Registers the admin area routes from CmsAdminRoutes into a new RouteCollection and resolves fake
 * request paths against them. It checks the controller, the action, the ids and the data tokens
 * each path reaches. AdminRoutes builds a fresh collection on every call, so no two lookups share
 * route state.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.Administration;
using Xunit;

namespace Cms.Web.Tests
{
    public class AdminRouteTests
    {
        private static RouteCollection AdminRoutes()
        {
            // What AreaRegistration.RegisterAllAreas does for the admin area at start-up.
            var routes = new RouteCollection();
            var registration = new CmsAdminRoutes();
            // The context is named after the registration's own AreaName and collects the routes
            // it maps into the new collection.
            registration.RegisterArea(new AreaRegistrationContext(registration.AreaName, routes));
            return routes;
        }

        /// <summary>
        /// Each row gives a URL and the controller, action and optional id it must reach. A null id
        /// skips the id check. Names are compared with their case as stored: "CmsAccount" comes
        /// from a route default, while "logon" comes from the URL segment itself.
        /// </summary>
        [Theory]
        [InlineData("/admin", "CmsAdminHome", "Index", null)]
        [InlineData("/admin/account/logon", "CmsAccount", "logon", null)]
        [InlineData("/admin/cmsuser/edit/7", "cmsuser", "edit", "7")]
        [InlineData("/admin/cmspage/edit/5", "CmsPage", "Edit", "5")]
        [InlineData("/admin/cmspage/annotations/5/", "CmsPage", "EntityAnnotations", "5")]
        [InlineData("/admin/mediapicker/browse", "CmsMediaPicker", "Browse", null)]
        [InlineData("/mediafile/id/42.jpg", "CmsBaseFrontEnd", "GetMediaFileById", "42")]
        public void Admin_urls_reach_their_controller_and_action(string url, string controller, string action, string id)
        {
            var data = AdminRoutes().GetRouteData(new FakeHttpContext(url));

            Assert.NotNull(data);
            Assert.Equal(controller, data.GetRequiredString("controller"));
            Assert.Equal(action, data.GetRequiredString("action"));
            // Rows with no id segment pass null.
            if (id != null)
            {
                Assert.Equal(id, data.Values["id"]);
            }
        }

        [Fact]
        public void Page_control_urls_carry_their_ids_and_admin_routes_stay_in_the_area()
        {
            // The page id and the template region id arrive as two separate URL segments, 3 and 9.
            var data = AdminRoutes().GetRouteData(new FakeHttpContext("/admin/cmspage/pagecontrols/3/9"));
            Assert.Equal("PageControls", data.GetRequiredString("action"));
            Assert.Equal("3", data.Values["pageId"]);
            Assert.Equal("9", data.Values["templateRegionId"]);
            Assert.Equal("Cms administration", data.DataTokens["area"]);
            // Controllers for this route are looked up only in the admin controllers namespace.
            Assert.Equal(new[] { "Lannorex.ContentManagementFramework.Administration.Controllers" }, (string[])data.DataTokens["Namespaces"]);

            // The media code handler is outside the admin area; assets bypass routing; other
            // public URLs are left to the public routes.
            var media = AdminRoutes().GetRouteData(new FakeHttpContext("/media/code/logo"));
            Assert.Equal("GetMediaContentByCode", media.GetRequiredString("action"));
            // The media code route carries no area token, so it lies outside the admin area.
            Assert.Null(media.DataTokens["area"]);
            // A StopRoutingHandler means routing leaves this path alone.
            Assert.IsType<StopRoutingHandler>(AdminRoutes().GetRouteData(new FakeHttpContext("/admin/assets/site.css")).RouteHandler);
            // Null means no route in this collection matches the path.
            Assert.Null(AdminRoutes().GetRouteData(new FakeHttpContext("/about/us")));
        }
    }
}
