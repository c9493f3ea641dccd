/*
 * Runs the template admin steps against the test database: adding a template with regions read
 * from its .cshtml file, editing, changing its kind and deleting it, the per-site IsDefault rule,
 * and the template that the page form offers on a new site. Templates and their regions are
 * written inside a BusinessServiceTransaction over both entity types, which is committed after the
 * save. The last test switches the shared fixture's ContextSite to a new site and sets site 1 back
 * in a finally block, so later tests see site 1 even if an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.BusinessService;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class TemplateTests
    {
        /// <summary>
        /// Kept for its Context, whose ContextSite one test changes.
        /// </summary>
        private readonly DatabaseFixture _db;

        public TemplateTests(DatabaseFixture db)
        {
            _db = db;
        }

        [Fact]
        public void Templates_are_added_with_the_regions_of_their_file_edited_and_deleted()
        {
            // CmsTemplateController.Add: regions come from the RenderRegion calls in the template file.
            var name = DatabaseFixture.Unique("template");
            // The resolver reads the template named by this ~/ url. The file is written into the
            // base directory just before, with two RenderRegion calls, one of them with spaces
            // inside the parentheses.
            var url = "~/" + name + ".cshtml";
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".cshtml"),
                "<body>@RenderRegion(\"Header\") @RenderRegion( \"Main\" )</body>");
            var model = new CmsAdminTemplateModel(new CmsTemplate()) { TemplateName = name, TemplateUrl = url, SiteCategory = SiteAwareCategory.Site };
            model.TemplateRegions = CmsTemplateRegionResolver.ResolveRegionsFromTemplate(model.TemplateType, model.TemplateUrl);
            var templates = new BusinessServiceFacade<CmsTemplate, int>();
            // The template and its region rows are written in one transaction and committed
            // together after Add.
            using (var trans = new BusinessServiceTransaction<CmsTemplate>().With<CmsTemplateRegion>())
            {
                templates.Add(model);
                trans.Commit();
            }

            var added = templates.FindAll().Single(p => p.TemplateName == name);
            var found = templates.FindOne(added.Id);
            Assert.Equal(url, found.TemplateUrl);
            // The regions are sorted before comparing, so the order in which they are stored does
            // not matter.
            Assert.Equal(new[] { "Header", "Main" }, found.TemplateRegions.Select(p => p.TemplateRegionName).OrderBy(p => p));
            // Exactly two region rows point at this template: one per RenderRegion call in the
            // file.
            Assert.Equal(2, new BusinessServiceFacade<CmsTemplateRegion, int>().FindAll().Count(p => p.TemplateId == added.Id));

            // Edit.
            model = new CmsAdminTemplateModel(found) { TemplateName = name + "-edited", SiteCategory = SiteAwareCategory.Site };
            // The regions are resolved again from the url that the model took over from the stored
            // template.
            model.TemplateRegions = CmsTemplateRegionResolver.ResolveRegionsFromTemplate(model.TemplateType, model.TemplateUrl);
            using (var trans = new BusinessServiceTransaction<CmsTemplate>().With<CmsTemplateRegion>())
            {
                templates.Save(model);
                trans.Commit();
            }
            Assert.Equal(name + "-edited", templates.FindOne(added.Id).TemplateName);

            // A template of another kind opens in Edit with its own kind.
            var stored = templates.FindOne(added.Id);
            // The kind is stored as the int of the enum. Edit must show MvcForm and not fall back
            // to another kind.
            stored.TemplateTypeKey = (int)CmsTemplateTypeKind.MvcForm;
            templates.Save(stored);
            Assert.Equal(CmsTemplateTypeKind.MvcForm, ((CmsAdminTemplateModel)((ViewResult)new CmsTemplateController().Edit(added.Id)).Model).TemplateType);

            // Delete (_Delete): allowed while no page uses the template.
            Assert.Empty(new CmsPageService().FindAllByTemplateId(added.Id));
            templates.Remove(added.Id);
            Assert.Null(templates.FindOne(added.Id));
        }

        [Fact]
        public void A_default_template_takes_the_default_of_its_own_site_only()
        {
            // CmsTemplateController.Add with "Default" ticked, on site 1, on another site, then on site 1 again.
            var site = new CmsSite { SiteName = DatabaseFixture.Unique("site"), SiteGroupId = 1 };
            new CmsSiteService().Add(site);
            var templates = new CmsTemplateService();
            // Adds three default templates, in order on site 1, on the new site, then on site 1
            // again. Only the later default of a site keeps IsDefault, which gives false, true,
            // true.
            var added = new[] { 1, site.Id, 1 }.Select(siteId =>
            {
                var template = new CmsTemplate { TemplateName = DatabaseFixture.Unique("template"), TemplateUrl = "~/Views/Shared/_Layout.cshtml", TemplateTypeKey = (int)CmsTemplateTypeKind.MvcRazor, IsDefault = true, SiteId = siteId, SiteGroupId = 1 };
                templates.Add(template);
                return template.Id;
            }).ToList();

            Assert.Equal(new[] { false, true, true }, added.Select(id => templates.FindOne(id).IsDefault));
        }

        [Fact]
        public void Add_page_on_a_new_site_offers_the_shipped_layout_until_the_site_has_a_default_of_its_own()
        {
            // CmsSiteController.Add, then CmsPageController.Add (the form) on the new site.
            var site = new CmsSite { SiteName = DatabaseFixture.Unique("site"), SiteGroupId = 1 };
            new CmsSiteService().Add(site);
            // The page controller reads the fixture's ContextSite, which now points at the new
            // site until the finally block.
            _db.Context.ContextSite = new CmsSiteService().FindOne(site.Id);
            try
            {
                // The new site has no template of its own, so the form offers the shipped layout,
                // whose SiteId is null.
                var shipped = new CmsTemplateService().FindOne(((CmsAdminPageModel)((ViewResult)new CmsPageController().Add()).Model).TemplateId);
                Assert.Equal("~/Views/Shared/_Layout.cshtml", shipped.TemplateUrl);
                Assert.Null(shipped.SiteId);

                var own = new CmsTemplate { TemplateName = DatabaseFixture.Unique("own"), TemplateUrl = "~/Views/Shared/_Layout.cshtml", TemplateTypeKey = (int)CmsTemplateTypeKind.MvcRazor, IsDefault = true, SiteId = site.Id, SiteGroupId = 1 };
                new CmsTemplateService().Add(own);
                // Once the site has its own default, the form offers that template instead.
                Assert.Equal(own.Id, ((CmsAdminPageModel)((ViewResult)new CmsPageController().Add()).Model).TemplateId);
            }
            finally
            {
                _db.Context.ContextSite = new CmsSiteService().FindOne(1);
            }
        }
    }
}
