/*
 * Drives the site, domain and admin-map services as the admin controllers do, and checks what they
 * read back from the shared database. Several tests switch _db.Context.ContextSite so that
 * site-aware services work on a new site. They put the earlier site back in a finally block so
 * later tests in the collection still run on it. UpdateSiteProperties repeats the controller's
 * property step so the add-and-edit test can run it once per hostname.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Managers;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.BusinessService;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class SiteTests
    {
        private readonly DatabaseFixture _db;
        private readonly CmsSiteService _sites = new CmsSiteService();
        /// <summary>
        /// Plain facade over CmsDomain rows keyed by int; the tests add and remove domains through
        /// it directly, not through the site service.
        /// </summary>
        private readonly BusinessServiceFacade<CmsDomain, int> _domains = new BusinessServiceFacade<CmsDomain, int>();

        public SiteTests(DatabaseFixture db)
        {
            _db = db;
        }

        /// <summary>
        /// CmsSiteController.UpdateSiteProperties: the site's properties, its domain and its administrators.
        /// </summary>
        private void UpdateSiteProperties(CmsAdminSiteModel model, CmsSite site)
        {
            // The model's properties are stored on the site as the meta value "cmsSiteProperties",
            // which the add test reads back with GetMetaValue.
            var properties = model.ConvertToSiteProperties();
            site.SetMetaValue("cmsSiteProperties", properties, true);
            // Each call adds a new domain for SiteUrl and removes none, so a caller that changes
            // the URL must first remove the old domains, as the edit step does.
            var domain = new CmsDomain { Hostname = properties.SiteUrl, SiteId = site.Id };
            TrackingEntityObjectMediator.TrackEntity(domain);
            _domains.Add(domain);
            // Because && binds tighter than ||, this matches one of three groups named
            // "Administration access": one of this site, one of its site group with no site, or
            // one with neither. Single throws unless exactly one group matches. An empty
            // SelectedUsers assigns nobody.
            var adminAccess = new CmsMembershipService().GetAllUserGroups()
                .Single(p => p.GroupName == "Administration access" && (p.SiteId == site.Id || p.SiteGroupId == site.SiteGroupId && !p.SiteId.HasValue || !p.SiteGroupId.HasValue && !p.SiteId.HasValue));
            foreach (var userId in model.SelectedUsers)
            {
                new CmsUserInformationService().AssignToGroups(userId, new[] { adminAccess });
            }
        }

        [Fact]
        public void Sites_are_added_with_a_domain_and_edited()
        {
            // CmsSiteController.Add.
            var model = new CmsAdminSiteModel { SiteName = DatabaseFixture.Unique("site"), SiteGroupId = 1, SiteUrl = DatabaseFixture.Unique("www.") + ".example", SelectedUsers = new[] { _db.Context.ContextUser.Id } };
            var site = new CmsSite { SiteName = model.SiteName, SiteGroupId = model.SiteGroupId };
            _sites.Add(site);
            // Runs after Add because the helper needs site.Id for the domain and for the group
            // match.
            UpdateSiteProperties(model, site);

            Assert.Contains(_sites.FindAll(), p => p.Id == site.Id && p.SiteName == model.SiteName);
            Assert.Equal(site.Id, _sites.FindByHostname(model.SiteUrl).Id);
            Assert.Equal(new[] { model.SiteUrl }, _sites.FindOne(site.Id).Domains.Select(p => p.Hostname));
            Assert.Equal(model.SiteUrl, _sites.FindOne(site.Id).GetMetaValue<CmsSiteProperties>("cmsSiteProperties").SiteUrl);
            // The helper put the context user in the site's administration group, and the site is
            // expected among the sites that user may use.
            Assert.Contains(_sites.FindAvailableByUser(_db.Context.ContextUser), p => p.Id == site.Id);

            // CmsSiteController.Edit: renamed, its domains replaced.
            site = _sites.FindOne(site.Id);
            site.SiteName = model.SiteName + "-edited";
            _sites.Save(site);
            // Removing the old domains first leaves the new hostname as the only one; without it
            // the check below would see both hostnames.
            foreach (var domain in _domains.FindAll().Where(p => p.SiteId == site.Id))
            {
                _domains.Remove(domain);
            }
            // Kept so the old hostname can be checked to resolve to no site after the edit.
            var oldUrl = model.SiteUrl;
            model.SiteUrl = DatabaseFixture.Unique("new.") + ".example";
            UpdateSiteProperties(model, site);

            Assert.Equal(model.SiteName + "-edited", _sites.FindOne(site.Id).SiteName);
            Assert.Null(_sites.FindByHostname(oldUrl));
            Assert.Equal(new[] { model.SiteUrl }, _sites.FindOne(site.Id).Domains.Select(p => p.Hostname));
        }

        [Fact]
        public void Editing_a_site_keeps_the_user_groups_of_the_site()
        {
            var site = new CmsSite { SiteName = DatabaseFixture.Unique("site"), SiteGroupId = 1 };
            _sites.Add(site);
            // CmsUserGroupController.Add on the new site.
            CmsUserGroup group;
            // CreateUserGroup with SiteAwareCategory.Site takes the context site, so the group
            // belongs to the new site. UserTests shows the same call giving SiteId 1 while site 1
            // is the context.
            _db.Context.ContextSite = _sites.FindOne(site.Id);
            try
            {
                using (var transaction = new BusinessServiceTransaction<CmsUserGroup>())
                {
                    group = new CmsMembershipService().CreateUserGroup(DatabaseFixture.Unique("editors"), false, SiteAwareCategory.Site);
                    transaction.Commit();
                }
            }
            finally
            {
                // Site 1 is put back even if creating the group throws, so the rest of the
                // collection runs on it.
                _db.Context.ContextSite = _sites.FindOne(1);
            }

            // The edit goes through the real controller action, with no selected users and a new
            // hostname; the group created for the site must survive it.
            new Sites().Edit(new CmsAdminSiteModel { Id = site.Id, SiteName = site.SiteName, SiteGroupId = 1, SiteUrl = DatabaseFixture.Unique("www.") + ".example", SelectedUsers = new int[0] });

            Assert.Contains(new CmsUserGroupService().FindAll(), p => p.Id == group.Id);
        }

        [Fact]
        public void A_site_with_pages_is_exported_and_cloned_with_the_pages_and_their_controls()
        {
            // CmsSiteController.Export / Clone of a site whose two pages have a content control each.
            var site = new CmsSite { SiteName = DatabaseFixture.Unique("site"), SiteGroupId = 1 };
            _sites.Add(site);
            var origin = _db.Context.ContextSite;
            _db.Context.ContextSite = _sites.FindOne(site.Id);
            try
            {
                var template = PageTests.AddTemplate("Main");
                var home = PageTests.AddPage(template, DatabaseFixture.Unique("home"));
                var about = PageTests.AddPage(template, DatabaseFixture.Unique("about"), home.Id);
                // One transaction spans pages and page controls, so both controls are committed
                // together.
                using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>())
                {
                    foreach (var page in new[] { home, about })
                    {
                        // TemplateRegions.Single() needs the template to have exactly one region.
                        // Each control's content is its page's name, so the clone can be checked
                        // control by page.
                        new CmsPageControlService().AddPageContent(page.Id, new CmsPageControl { TemplateRegionId = template.TemplateRegions.Single().Id, PageControlContent = page.PageName }, false);
                    }
                    tran.Commit();
                }

                var manager = new CmsSiteImportExportManager();
                // Export returns gzip-compressed bytes; they are unzipped and read as one string,
                // which DigUpFromString turns back into CmsSiteEntities.
                using (var reader = new StreamReader(new GZipStream(new MemoryStream(manager.Export(_db.Context.ContextSite)), CompressionMode.Decompress)))
                {
                    var exported = reader.ReadToEnd().DigUpFromString<CmsSiteEntities>();
                    Assert.Equal(new[] { home.PageName, about.PageName }, exported.Pages.Select(p => p.PageName));
                    // The exported controls carry the source page ids, in the same home-then-about
                    // order as the pages.
                    Assert.Equal(new[] { home.Id, about.Id }, exported.PageControls.Select(p => p.PageId));
                }

                var clone = manager.Clone(_db.Context.ContextSite, DatabaseFixture.Unique("clone"));
                // The clone becomes the context site before its pages are read and reloaded.
                _db.Context.ContextSite = _sites.FindOne(clone.Id);
                var pages = new CmsPageService().FindAll().Where(p => p.SiteId == clone.Id).ToList();
                Assert.Equal(new[] { home.PageName, about.PageName }, pages.Select(p => p.PageName));
                // Each cloned page's single control holds that page's own name, so the controls
                // were copied with the pages they belong to.
                Assert.Equal(pages.Select(p => p.PageName), pages.Select(p => new CmsPageService().FindOne(p.Id).PageControls.Single().PageControlContent));
            }
            finally
            {
                _db.Context.ContextSite = origin;
            }
        }

        [Fact]
        public void Domains_are_added_listed_and_deleted()
        {
            // CmsDomainController.Add / _Delete.
            var domain = new CmsDomain { Hostname = DatabaseFixture.Unique("d.") + ".example", SiteId = 1 };
            // The domain is passed to TrackEntity before Add, the same order UpdateSiteProperties
            // uses.
            TrackingEntityObjectMediator.TrackEntity(domain);
            _domains.Add(domain);

            Assert.Contains(_domains.FindAll(), p => p.Id == domain.Id && p.Hostname == domain.Hostname);
            Assert.Equal(1, _sites.FindByHostname(domain.Hostname).Id);
            Assert.Equal(domain.Hostname, _domains.FindOne(domain.Id).Hostname);
            _domains.Remove(domain.Id);
            Assert.DoesNotContain(_domains.FindAll(), p => p.Id == domain.Id);
            // Removing the new domain leaves site 1's localhost domain in place.
            Assert.Equal("localhost", _sites.FindByHostname("localhost").Domains.First().Hostname);
        }

        [Fact]
        public void The_admin_map_gives_the_menu_and_takes_custom_nodes()
        {
            var map = new CmsSiteAdminMapService();
            var user = _db.Context.ContextUser;

            // MenuMap: first-level nodes.
            Assert.Contains(map.GetFirstLevelNodes(user), p => p.NodeTitle == "Pages" && p.NodeUrl == "/admin/cmspage");

            // CmsAdminSitemap.Add / EditOrDelete.
            var pages = map.FindAll().Single(p => p.NodeTitle == "Pages");
            var node = new CmsSiteAdminMap { ParentNodeId = pages.Id, NodeTitle = DatabaseFixture.Unique("node"), NodeUrl = "/admin/custom", IsVisible = true, IsSpecial = false, IsCustom = true };
            map.Add(node);
            // One level below the first-level Pages node, FindAllForUser reports the new node at
            // Level 2.
            Assert.Contains(map.FindAllForUser(user), p => p.Id == node.Id && p.ParentNodeId == pages.Id && p.Level == 2);

            node.NodeTitle += "-edited";
            map.Save(node);
            Assert.Equal(node.NodeTitle, map.FindOne(node.Id).NodeTitle);
            map.Remove(node);
            Assert.DoesNotContain(map.FindAll(), p => p.Id == node.Id);
        }

        /// <summary>
        /// The site controller with the services its Initialize gives it in a request.
        /// </summary>
        private class Sites : CmsSiteController
        {
            public Sites()
            {
                MembershipService = new CmsMembershipService();
                SiteService = new CmsSiteService();
            }
        }
    }
}
