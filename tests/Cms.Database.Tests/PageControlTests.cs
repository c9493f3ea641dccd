using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.BusinessService;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class PageControlTests
    {
        private readonly CmsPageService _pages = new CmsPageService();
        private readonly CmsPageControlService _controls = new CmsPageControlService();

        public PageControlTests(DatabaseFixture db)
        {
        }

        private string[] Contents(int pageId)
        {
            return _pages.FindOne(pageId).PageControls.Select(p => p.PageControlContent ?? p.PageControlViewValue ?? "module " + p.ModuleId).ToArray();
        }

        [Fact]
        public void Modules_are_added_listed_and_edited()
        {
            // CmsModuleController.Add / Edit.
            var modules = new BusinessServiceFacade<CmsModule, int>();
            var module = new CmsModule
            {
                ModuleName = DatabaseFixture.Unique("module"),
                ModuleDescription = "News list",
                ModuleViewParameters = new CmsMvcPartialModel { PartialViewName = "NewsList" }.StoreMe()
            };
            SiteAwareEntityObjectMediator.SetSiteEntity(module);
            modules.Add(module);

            Assert.Contains(new CmsModuleService().FindAll(), p => p.Id == module.Id && p.ModuleName == module.ModuleName);
            var found = modules.FindOne(module.Id);
            Assert.Equal("NewsList", found.ModuleViewParameters.DigUpFromString<CmsMvcPartialModel>().PartialViewName);
            found.ModuleDescription = "Latest news";
            modules.Save(found);
            Assert.Equal("Latest news", modules.FindOne(module.Id).ModuleDescription);
        }

        [Fact]
        public void Page_controls_are_added_to_a_region_edited_moved_and_deleted()
        {
            var template = PageTests.AddTemplate("Main");
            var region = template.TemplateRegions.Single();
            var page = PageTests.AddPage(template, DatabaseFixture.Unique("page"));
            var module = new CmsModule { ModuleName = DatabaseFixture.Unique("module"), ModuleViewParameters = new CmsMvcPartialModel().StoreMe() };
            SiteAwareEntityObjectMediator.SetSiteEntity(module);
            new BusinessServiceFacade<CmsModule, int>().Add(module);

            // CmsPageController.Edit (POST) writes the staged controls of the region.
            using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>())
            {
                _controls.AddPageContent(page.Id, new CmsPageControl { TemplateRegionId = region.Id, PageControlContent = "<p>one</p>", PageControlOrder = 1 }, false);
                _controls.AddPagePartialControl(page.Id, region.Id, "Shared/Two", null, false, 2, PageControlTypeKind.MvcPartial);
                _controls.AddModule(page.Id, new CmsPageControl { TemplateRegionId = region.Id, ModuleId = module.Id, PageControlOrder = 3 }, false);
                tran.Commit();
            }
            Assert.Equal(new[] { "<p>one</p>", "Shared/Two", "module " + module.Id }, Contents(page.Id));
            var first = _pages.FindOne(page.Id).PageControls.First();
            Assert.Equal(PageControlTypeKind.Content, first.CommonPageControlType);

            // CmsPageControlController.Save: the parameters of a partial control; the content of others stays.
            var partial = _controls.FindOne(_pages.FindOne(page.Id).PageControls[1].Id);
            partial.PageControlModelValue = "<model />";
            partial.AdminCaption = "Two";
            using (var tran = new BusinessServiceTransaction<CmsPageControl>())
            {
                _controls.Save(partial);
                tran.Commit();
            }
            Assert.Equal("<model />", _controls.FindOne(partial.Id).PageControlModelValue);
            Assert.Equal("Two", _controls.FindOne(partial.Id).AdminCaption);
            using (var tran = new BusinessServiceTransaction<CmsPageControl>())
            {
                _controls.Save(_controls.FindOne(first.Id));
                tran.Commit();
            }
            Assert.Equal("<p>one</p>", Contents(page.Id).First());

            // MoveDown / MoveUp.
            _controls.Move(first.Id, false);
            Assert.Equal(new[] { "Shared/Two", "<p>one</p>", "module " + module.Id }, Contents(page.Id));
            _controls.Move(first.Id, true);
            Assert.Equal("<p>one</p>", Contents(page.Id).First());

            // Delete.
            _controls.Remove(first.Id);
            Assert.Equal(new[] { "Shared/Two", "module " + module.Id }, Contents(page.Id));
        }
    }
}
