/*
 * Covers the page lifecycle on the migrated database through the page service and page controller:
 * adding, finding, revising, copying, moving, reparenting, deleting, counting, lookup by URL, and
 * redirect pages. AddTemplate and AddPage are shared with other test classes. AddPage posts a
 * model as the Add action would, defaults the parent to the root page, stamps the context site,
 * and returns the page as read back from the service. Names come from DatabaseFixture.Unique, so
 * tests can assert exact child lists despite rows left behind by earlier runs.
 */
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.BusinessService;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class PageTests
    {
        private readonly CmsPageService _pages = new CmsPageService();

        /// <summary>
        /// Kept for the redirect test, which sets the shared context page and then clears it.
        /// </summary>
        private readonly DatabaseFixture _db;

        public PageTests(DatabaseFixture db)
        {
            _db = db;
        }

        /// <summary>
        /// A Razor template of site 1 with the given regions, added as CmsTemplateController.Add adds it.
        /// </summary>
        internal static CmsTemplate AddTemplate(params string[] regions)
        {
            // Each given region name becomes one region row; the layout path and the MvcRazor type
            // are fixed.
            var template = new CmsTemplate
            {
                TemplateName = DatabaseFixture.Unique("template"),
                TemplateUrl = "~/Views/Shared/_Layout.cshtml",
                TemplateTypeKey = (int)CmsTemplateTypeKind.MvcRazor,
                TemplateRegions = regions.Select(p => new CmsTemplateRegion { TemplateRegionName = p }).ToList()
            };
            // The site is set before Add so the template belongs to the context site.
            SiteAwareEntityObjectMediator.SetSiteEntity(template);
            // The transaction covers templates and their regions, so both are committed together.
            using (var trans = new BusinessServiceTransaction<CmsTemplate>().With<CmsTemplateRegion>())
            {
                new BusinessServiceFacade<CmsTemplate, int>().Add(template);
                trans.Commit();
            }
            // Read back so the regions carry their stored ids, which page controls later refer to.
            return new CmsTemplateService().FindOne(template.Id);
        }

        /// <summary>
        /// A published content page of site 1 (or a navigation-only redirect page, which Add stores without a URL), posted to
        /// CmsPageController.Add (no parent: under the root page).
        /// </summary>
        internal static CmsPage AddPage(CmsTemplate template, string name, int? parentPageId = null, CmsPageBehaviourTypeKind kind = CmsPageBehaviourTypeKind.Content)
        {
            var service = new CmsPageService();
            // Redirect pages get an empty URL and all others get "/" plus the name. PageTypeKey is
            // derived from the template's type by Convert.
            var model = new CmsAdminPageModel
            {
                TemplateId = template.Id,
                PageName = name,
                PageTitle = name,
                PageDescription = "About " + name,
                PageKeywords = name + ", keywords",
                PageUrl = kind == CmsPageBehaviourTypeKind.Redirect ? "" : "/" + name,
                PageBehaviourTypeKey = (int)kind,
                PageTypeKey = (int)template.TemplateType.Convert(),
                IsVisible = true,
                IsPublished = true,
                ParentPageId = parentPageId
            };
            using (var tran = new BusinessServiceTransaction<CmsPage>())
            {
                // Applies only when no parent was given and a root page exists.
                if (!model.ParentPageId.HasValue && service.RootPage != null)
                {
                    model.ParentPageId = service.RootPage.Id;
                }
                var page = model.ConvertToPage(false);
                // The form posts the working site.
                SiteAwareEntityObjectMediator.SetSiteEntity(page);
                page.IsLatestCompletedRevision = true;
                service.Add(page);
                tran.Commit();
                // Returned from a fresh read, so callers see stored values such as PublicPageId.
                return service.FindOne(page.Id);
            }
        }

        [Fact]
        public void Added_pages_are_found_by_id_public_id_and_under_their_parent()
        {
            var template = AddTemplate("Main");
            var parent = AddPage(template, DatabaseFixture.Unique("parent"));
            var child = AddPage(template, DatabaseFixture.Unique("child"), parent.Id);

            Assert.Equal(parent.PageName, _pages.FindOne(parent.Id).PageName);
            Assert.Equal(child.Id, _pages.FindByPublicId(child.PublicPageId).Id);
            Assert.Equal(template.Id, child.Template.Id);
            // ParentPageId holds the parent's public id, not its row id.
            Assert.Equal(parent.PublicPageId, child.ParentPageId);
            Assert.Equal(new[] { child.Id }, _pages.GetChildPages(parent.Id).Select(p => p.Id));
            // The filter keeps the assert on the parent alone, whatever ancestors above it are
            // also returned.
            Assert.Equal(new[] { parent.Id }, _pages.GetParentsPages(child.Id).Where(p => p.Id == parent.Id).Select(p => p.Id));
            Assert.Contains(_pages.FindAll(), p => p.Id == child.Id);
            Assert.Contains(_pages.FindAllByTemplateId(template.Id), p => p.Id == child.Id);
            Assert.NotNull(_pages.RootPage);
        }

        [Fact]
        public void Saving_an_edited_page_makes_a_new_revision()
        {
            var page = AddPage(AddTemplate("Main"), DatabaseFixture.Unique("page"));

            // CmsPageController.Edit (POST).
            var model = new CmsAdminPageModel(page) { PageTitle = "Edited title" };
            // The public id, creator and creation date are copied from the stored page so the save
            // is treated as a revision of it.
            var edited = model.ConvertToPage(true);
            edited.PublicPageId = page.PublicPageId;
            edited.CreatedBy = page.CreatedBy;
            edited.DateCreated = page.DateCreated;
            // The transaction spans pages, controls, meta values and meta information.
            using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>().With<CmsEntityMeta>().With<CmsEntityMetaInformation>())
            {
                _pages.Save(edited);
                tran.Commit();
            }

            // The save gives the edited page a new row id while keeping its public id. A lookup by
            // public id then returns the newer row, and both rows are listed as revisions.
            Assert.NotEqual(page.Id, edited.Id);
            var saved = _pages.FindOne(edited.Id);
            Assert.Equal("Edited title", saved.PageTitle);
            Assert.Equal(page.PublicPageId, saved.PublicPageId);
            Assert.Equal(saved.Id, _pages.FindByPublicId(page.PublicPageId).Id);
            Assert.Equal(new[] { page.Id, saved.Id }, _pages.FindAllRevisions(saved).Select(p => p.Id).OrderBy(p => p));
        }

        [Fact]
        public void Pages_are_copied_moved_reparented_and_deleted()
        {
            var template = AddTemplate("Main");
            var parent = AddPage(template, DatabaseFixture.Unique("parent"));
            var first = AddPage(template, DatabaseFixture.Unique("first"), parent.Id);
            var second = AddPage(template, DatabaseFixture.Unique("second"), parent.Id);

            // Copy(id): a new page beside the original.
            var copy = _pages.Copy(first.Id);
            // The copy gets its own public id and is appended after the existing children, giving
            // [first, second, copy].
            Assert.NotEqual(first.PublicPageId, copy.PublicPageId);
            Assert.Equal(new[] { first.Id, second.Id, copy.Id }, _pages.GetChildPages(parent.Id).Select(p => p.Id));

            // Move(id, moveToId): placed before the other page.
            _pages.MovePage(second.Id, first.Id);
            // MovePage(second, first) places second before first, giving [second, first, copy].
            Assert.Equal(new[] { second.Id, first.Id, copy.Id }, _pages.GetChildPages(parent.Id).Select(p => p.Id));

            // Edit with another parent (ChangeParent).
            var other = AddPage(template, DatabaseFixture.Unique("other"));
            // Reparenting takes second out of the old parent's list and makes it the only child of
            // other.
            _pages.ReparentPage(second.Id, other.Id);
            Assert.Equal(new[] { second.Id }, _pages.GetChildPages(other.Id).Select(p => p.Id));
            Assert.Equal(new[] { first.Id, copy.Id }, _pages.GetChildPages(parent.Id).Select(p => p.Id));

            // Delete (_Delete).
            _pages.Remove(copy.Id);
            // A removed page is no longer found by its public id.
            Assert.Null(_pages.FindByPublicId(copy.PublicPageId));
            Assert.Equal(new[] { first.Id }, _pages.GetChildPages(parent.Id).Select(p => p.Id));
        }

        [Fact]
        public void The_page_counts_cover_every_level_under_the_page()
        {
            var template = AddTemplate("Main");
            var parent = AddPage(template, DatabaseFixture.Unique("parent"));
            var child = AddPage(template, DatabaseFixture.Unique("child"), parent.Id);
            // With parent, child and grandchild added, All is 3 for the parent, so the page itself
            // and every level below it are counted.
            AddPage(template, DatabaseFixture.Unique("grandchild"), child.Id);

            // CmsPage.Index: All (Published, Drafts) of the page and the pages under it.
            Assert.Equal(3, _pages.GetCountsForDifferentStatusPages(parent.Id).All);
        }

        [Fact]
        public void Child_pages_without_a_level_are_those_of_every_level()
        {
            // Html.SiteMap(): GetChildPages(rootId, true); the page list asks for one level.
            var template = AddTemplate("Main");
            var parent = AddPage(template, DatabaseFixture.Unique("parent"));
            var child = AddPage(template, DatabaseFixture.Unique("child"), parent.Id);
            var grandchild = AddPage(template, DatabaseFixture.Unique("grandchild"), child.Id);

            // With the flag true, the parent comes first, then every level below it. With false
            // and level 1, only the direct child is returned.
            Assert.Equal(new[] { parent.Id, child.Id, grandchild.Id }, _pages.GetChildPages(parent.Id, true).Select(p => p.Id));
            Assert.Equal(new[] { child.Id }, _pages.GetChildPages(parent.Id, false, 1).Select(p => p.Id));
        }

        [Fact]
        public void The_front_end_finds_published_pages_by_url()
        {
            var page = AddPage(AddTemplate("Main"), DatabaseFixture.Unique("page"));

            // The page is found at its own URL and also listed among the routes with the same id.
            var found = _pages.GetPageByUrl(page.PageUrl);
            Assert.Equal(page.Id, found.Id);
            Assert.True(found.IsCurrentlyPublished);
            Assert.Contains(_pages.GetPageRoutes(), p => p.PageUrl == page.PageUrl && p.Id == page.Id);
            // A unique, never-added URL returns null.
            Assert.Null(_pages.GetPageByUrl("/" + DatabaseFixture.Unique("missing")));
        }
        [Fact]
        public void An_added_page_keeps_its_title_description_and_keywords()
        {
            var page = AddPage(AddTemplate("Main"), DatabaseFixture.Unique("page"));

            // the editor, the preview and the public page
            foreach (var read in new[] { _pages.FindOne(page.Id), _pages.PreviewPage(page.Id), _pages.GetPageByUrl(page.PageUrl) })
            {
                // PageTitle equals the name because AddPage sets both from the same value.
                Assert.Equal(page.PageName, read.PageTitle);
                Assert.Equal("About " + page.PageName, read.PageDescription);
                Assert.Equal(page.PageName + ", keywords", read.PageKeywords);
            }
        }

        [Fact]
        public void The_front_end_never_takes_a_page_without_url()
        {
            // A redirect page added through AddPage is stored with an empty URL, and the lookup of
            // "/" must not return it.
            var redirect = AddPage(AddTemplate("Main"), DatabaseFixture.Unique("redirect"), null, CmsPageBehaviourTypeKind.Redirect);

            Assert.Equal("", redirect.PageUrl);
            var home = _pages.GetPageByUrl("/");
            Assert.True(home == null || home.Id != redirect.Id);
        }

        [Fact]
        public void A_301_or_302_redirect_page_keeps_its_address_and_a_navigation_one_has_none()
        {
            var template = AddTemplate("Main");
            var target = AddPage(template, DatabaseFixture.Unique("target"));
            // The controller needs a ControllerContext around a fake HTTP context before Add is
            // called.
            var controller = new CmsPageController();
            controller.ControllerContext = new ControllerContext(new FakeHttpContext(), new RouteData(), controller);
            // One page is added per redirect kind, and each stored URL is collected: urls[0]
            // belongs to the 302 page and urls[1] to the navigation-only page.
            var urls = new[] { PageRedirectKind.Redirect302, PageRedirectKind.PresentOnly }.Select(kind =>
            {
                // CmsPageController.Add with Kind "Redirect page" and the Redirect kind, on the form's site 1.
                var name = DatabaseFixture.Unique("redirect");
                controller.Add(new CmsAdminPageModel
                {
                    SiteId = 1,
                    SiteGroupId = 1,
                    TemplateId = template.Id,
                    PageName = name,
                    PageUrl = "/" + name,
                    PageBehaviourTypeKey = (int)CmsPageBehaviourTypeKind.Redirect,
                    RedirectSetting = new CmsRedirectPageSetting { Type = kind, UrlToRedirect = target.PageUrl },
                    IsVisible = true,
                    IsPublished = true
                });
                // Found back by its unique name.
                return _pages.FindAll().Single(p => p.PageName == name).PageUrl;
            }).ToList();
            Assert.StartsWith("/redirect", urls[0]);
            Assert.Equal("", urls[1]);

            // The public site finds the 302 page at its own address and answers it with the redirect.
            _db.Context.ContextPage = _pages.GetPageByUrl(urls[0]);
            try
            {
                // With the 302 page as the context page, the front-end Index answers with a
                // non-permanent redirect to the target's URL.
                var redirect = Assert.IsType<RedirectResult>(new CmsBaseFrontEndController().Index());
                Assert.Equal(target.PageUrl, redirect.Url);
                Assert.False(redirect.Permanent);
            }
            finally
            {
                // Cleared in finally because every test in the collection shares the fixture's
                // context.
                _db.Context.ContextPage = null;
            }
        }
    }
}
