/*
 * Checks that CmsApplication.Start maps the admin routes and installs a controller factory that
 * builds the admin controllers. Web.config and every dll are copied into a temporary root, and
 * StartProbe runs in a new ASP.NET app domain there. For each URL it runs the start once, matches
 * the URL against RouteTable.Routes through a fake HttpContextBase, and creates the controller
 * with the current factory. It returns "controller.action -> type name".
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.Web;
using Xunit;

namespace Web.Tests
{
    public class StartTests
    {
        [Fact]
        public void The_start_maps_the_admin_routes_and_the_factory_creates_admin_controllers()
        {
            // A web root like the built one: the program's Web.config and bin/ with every dll.
            var root = Path.Combine(Path.GetTempPath(), "cms-start-" + Guid.NewGuid().ToString("N"));
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            // This relative path leads from the test output folder to the program's web folder.
            File.Copy(Path.Combine(bin, "../../../../../web/Web.config"), Path.Combine(root, "Web.config"));
            foreach (var dll in Directory.GetFiles(bin, "*.dll"))
            {
                File.Copy(dll, Path.Combine(root, "bin", Path.GetFileName(dll)));
            }

            var host = (StartProbe)ApplicationHost.CreateApplicationHost(typeof(StartProbe), "/", root);

            // The action value keeps the URL's case ("logon"), while the factory still finds
            // CmsAccountController.
            Assert.Equal("CmsAccount.logon -> CmsAccountController", host.Run("~/admin/account/logon"));
            Assert.Equal("CmsPage.Edit -> CmsPageController", host.Run("~/admin/cmspage/edit/5"));
        }
    }

    /// <summary>
    /// Runs Application_Start's work inside an ASP.NET host and routes one URL through it.
    /// </summary>
    public class StartProbe : MarshalByRefObject
    {
        /// <summary>
        /// Static within the host's app domain, so Start runs once even though Run is called for
        /// each URL.
        /// </summary>
        private static bool started;

        public string Run(string url)
        {
            if (!started)
            {
                CmsApplication.Start(GlobalFilters.Filters, RouteTable.Routes);
                started = true;
            }

            // Only Request is overridden, and only with the members used when matching the URL.
            var context = new Context(url);
            var data = RouteTable.Routes.GetRouteData(context);
            var controllerName = data.GetRequiredString("controller");
            var controller = ControllerBuilder.Current.GetControllerFactory().CreateController(new RequestContext(context, data), controllerName);
            // Gives "controller.action -> type name", for example "CmsPage.Edit ->
            // CmsPageController".
            return controllerName + "." + data.GetRequiredString("action") + " -> " + controller.GetType().Name;
        }

        private class Context : HttpContextBase
        {
            private readonly HttpRequestBase request;

            public Context(string url)
            {
                request = new FakeRequest(url);
            }

            public override HttpRequestBase Request
            {
                get { return request; }
            }

            private class FakeRequest : HttpRequestBase
            {
                private readonly string url;

                public FakeRequest(string url)
                {
                    this.url = url;
                }

                public override string AppRelativeCurrentExecutionFilePath
                {
                    get { return url; }
                }

                public override string PathInfo
                {
                    get { return string.Empty; }
                }

                public override string RawUrl
                {
                    // Drops the leading '~', so "~/admin/cmspage/edit/5" becomes
                    // "/admin/cmspage/edit/5".
                    get { return url.Substring(1); }
                }
            }
        }
    }
}
