/*
 * Runs the public site end to end. A temporary web root is built from the program's web folder and
 * this test's dlls, and its Web.config is pointed at a SQL server process started on port 14331
 * with its own database file. The application then runs in a new ASP.NET app domain through
 * ApplicationHost. PublicSiteProbe, called across that domain, applies the migrations by
 * requesting dbpatch.axd and creates a template and a page with two regions of content plus an MVC
 * action control. It then fetches pages through HttpRuntime with a minimal worker request.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.BusinessService;
using Xunit;

namespace Web.Tests
{
    public class PublicPageTests
    {
        [Fact]
        public void A_page_on_the_shipped_template_shows_both_regions_with_an_action_control_and_unknown_urls_answer_404()
        {
            // A web root like the built one (Web.config, Global.asax, Views, bin), run in the ASP.NET host over
            // a SQL Server stand-in of its own (the other test projects migrate the shared one at the same time);
            // the migrations' relative paths are those of the program's web folder.
            var web = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../web"));
            // A Guid in the name gives each run its own root folder.
            var root = Path.Combine(Path.GetTempPath(), "cms-public-" + Guid.NewGuid().ToString("N"));
            // Copies the Views tree, Web.config and Global.asax, keeping their paths relative to
            // web. Substring(web.Length + 1) strips the folder and its separator.
            foreach (var file in Directory.GetFiles(Path.Combine(web, "Views"), "*", SearchOption.AllDirectories).Concat(new[] { Path.Combine(web, "Web.config"), Path.Combine(web, "Global.asax") }))
            {
                var target = Path.Combine(root, file.Substring(web.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            // bin gets every dll from the test output, including this assembly, so the new domain
            // can load PublicSiteProbe.
            foreach (var dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(dll, Path.Combine(root, "bin", Path.GetFileName(dll)));
            }
            var config = Path.Combine(root, "Web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1,14330", "127.0.0.1,14331"));
            // Output redirection requires UseShellExecute to be false. The database file is the
            // root path with ".sqlite" appended, so it sits beside the root folder.
            var sql = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}/../stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll\" --port 14331 --db \"{1}.sqlite\"", web, root)) { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // it says when it listens
                sql.StandardOutput.ReadLine();
                // CreateApplicationHost starts a new app domain rooted at root and returns a proxy
                // to a PublicSiteProbe created inside it.
                var host = (PublicSiteProbe)ApplicationHost.CreateApplicationHost(typeof(PublicSiteProbe), "/", root);
                // This first request runs the application start. Passing web as the current
                // directory lets the migrations' relative paths resolve.
                Assert.Equal("200 Migrations have been applied.", host.Get("admin/dbpatch.axd", web));
                var url = host.AddPage();

                // PageUrl begins with '/', and Request adds one back, so the leading slash is
                // trimmed here.
                var page = host.Get(url.TrimStart('/'), web);
                Assert.StartsWith("200 ", page);
                // the action control (controller Shared, action 404Partial) renders the partial through DynamicDevController
                Assert.Matches("<div id=\"main\"><p>First region</p>\\s*</div>\\s*<div id=\"side\"><p>Second region</p>\\s*<p>Page not found.</p>", page);
                Assert.StartsWith("404 ", host.Get("no-such-page", web));
                // the public 404 view at any depth
                Assert.Matches("^404 [\\s\\S]*<a href=\"/\">Home</a>", host.Get("no/such/deep/page", web));
                // the content modules' action serves the page controls' RenderAction only
                Assert.StartsWith("404 ", host.Get("CmsContentModule/RenderContentModule", web));
            }
            finally
            {
                // In finally, so the server process ends even when an assertion fails.
                sql.Kill();
            }
        }
    }

    /// <summary>
    /// Inside the ASP.NET host: requests through HttpRuntime (the start runs on the first one), and a
    /// page made with the business services as CmsTemplateController.Add and CmsPageController.Edit make it.
    /// </summary>
    public class PublicSiteProbe : MarshalByRefObject
    {
        /// <summary>
        /// Sets the process-wide current directory, processes one request into a StringWriter and
        /// waits up to two minutes for EndOfRequest. The result is "status body". If the wait times
        /// out, Status may still be 0 and the body may be partial.
        /// </summary>
        public string Get(string page, string currentDirectory)
        {
            Directory.SetCurrentDirectory(currentDirectory);
            var writer = new StringWriter();
            var request = new Request(page, writer);
            HttpRuntime.ProcessRequest(request);
            // ProcessRequest can return before the response is complete, so the worker request's
            // Done event marks the end.
            request.Done.WaitOne(TimeSpan.FromMinutes(2));
            return request.Status + " " + writer;
        }

        /// <summary>
        /// Gives the business services an HttpContext.Current built from an empty request, and
        /// clears it before returning the new page's URL.
        /// </summary>
        public string AddPage()
        {
            HttpContext.Current = new HttpContext(new Request("", new StringWriter()));
            // The regions are read from the layout file. The page below picks "Main" and "Side"
            // with Single, so the layout must yield exactly one region of each name.
            var template = new CmsTemplate
            {
                TemplateName = "Shipped " + Guid.NewGuid().ToString("N"),
                TemplateUrl = "~/Views/Shared/_Layout.cshtml",
                TemplateTypeKey = (int)CmsTemplateTypeKind.MvcRazor,
                TemplateRegions = CmsTemplateRegionResolver.ResolveRegionsFromTemplate(CmsTemplateTypeKind.MvcRazor, "~/Views/Shared/_Layout.cshtml")
                    .Select(p => new CmsTemplateRegion { TemplateRegionName = p }).ToList()
            };
            SiteAwareEntityObjectMediator.SetSiteEntity(template);
            // The template and its regions are saved in one transaction, committed explicitly.
            using (var trans = new BusinessServiceTransaction<CmsTemplate>().With<CmsTemplateRegion>())
            {
                new BusinessServiceFacade<CmsTemplate, int>().Add(template);
                trans.Commit();
            }
            // The template is reloaded so the regions carry the Ids assigned when they were
            // stored.
            var regions = new CmsTemplateService().FindOne(template.Id).TemplateRegions.ToList();

            var pages = new CmsPageService();
            var page = new CmsPage
            {
                TemplateId = template.Id,
                PageName = "Public",
                PageUrl = "/public-" + Guid.NewGuid().ToString("N"),
                PageBehaviourTypeKey = (int)CmsPageBehaviourTypeKind.Content,
                PageTypeKey = (int)template.TemplateType.Convert(),
                IsVisible = true,
                IsPublished = true,
                IsLatestRevision = true,
                IsLatestCompletedRevision = true,
                ParentPageId = pages.RootPage != null ? pages.RootPage.Id : (int?)null
            };
            // The page and its controls are added in one transaction with CmsPageControl and
            // committed together.
            SiteAwareEntityObjectMediator.SetSiteEntity(page);
            using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>())
            {
                pages.Add(page);
                var controls = new CmsPageControlService();
                // Main gets one content control, and Side gets content at order 1 and the action
                // control at order 2. The test's regex expects that order: "Second region", then
                // "Page not found."
                controls.AddPageContent(page.Id, new CmsPageControl { TemplateRegionId = regions.Single(p => p.TemplateRegionName == "Main").Id, PageControlContent = "<p>First region</p>", PageControlOrder = 1 }, false);
                controls.AddPageContent(page.Id, new CmsPageControl { TemplateRegionId = regions.Single(p => p.TemplateRegionName == "Side").Id, PageControlContent = "<p>Second region</p>", PageControlOrder = 1 }, false);
                // The partial model is passed in the form StoreMe returns, as an MvcAction
                // control.
                controls.AddPagePartialControl(page.Id, regions.Single(p => p.TemplateRegionName == "Side").Id,
                    new CmsMvcPartialModel { ActionController = "Shared", ActionName = "404Partial" }.StoreMe(), null, false, 2, PageControlTypeKind.MvcAction);
                tran.Commit();
            }
            HttpContext.Current = null;
            return page.PageUrl;
        }

        /// <summary>
        /// A SimpleWorkerRequest whose path methods return the requested path. It records the
        /// status code and signals Done when the request ends.
        /// </summary>
        private class Request : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            public int Status;

            private readonly string path;

            public Request(string page, TextWriter output)
                : base(page, "", output)
            {
                // The application's virtual root is "/", so the path is made absolute from it.
                path = "/" + page;
            }

            public override string GetUriPath()
            {
                return path;
            }

            public override string GetFilePath()
            {
                return path;
            }

            /// <summary>
            /// An empty PathInfo leaves the whole path as the file path that routing sees.
            /// </summary>
            public override string GetPathInfo()
            {
                return "";
            }

            /// <summary>
            /// Only the code is kept; the description is dropped.
            /// </summary>
            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
            }

            public override void EndOfRequest()
            {
                Done.Set();
            }
        }
    }
}
