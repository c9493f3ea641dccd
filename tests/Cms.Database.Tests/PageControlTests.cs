/*
 * Drives page controls and modules through the page and control services on the migrated database,
 * in the ways the admin controllers use them. Controls are staged inside a business transaction
 * opened over pages and controls, and the transaction is committed before anything is read back.
 * Contents reduces a page's controls, in their order, to one string each, so a single array
 * comparison checks a whole region. Pages and templates come from the PageTests helpers and
 * content types from the ContentTests helpers, so each test works on rows it has just added.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.DataAccess;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels;
using Lannorex.ContentManagementFramework.Web.Etc;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.BusinessService;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class PageControlTests
    {
        private readonly CmsPageService _pages = new CmsPageService();
        private readonly CmsPageControlService _controls = new CmsPageControlService();

        /// <summary>
        /// xUnit creates a new instance for each test, so this registration runs before every test.
        /// Taking the fixture also makes sure the database is migrated first.
        /// </summary>
        public PageControlTests(DatabaseFixture db)
        {
            // The content types' views are built on the connection configured for contents.
            CmsDataRepositoryConfiguration.RegisterConnectionString<CmsContent>(db.ConnectionString);
        }

        private string[] Contents(int pageId)
        {
            // Each control maps to the first non-null of its content, its view value, or "module
            // <id>". For example, a content control "<p>one</p>", a partial with view value
            // "Shared/Two" and module 7 give ["<p>one</p>", "Shared/Two", "module 7"].
            return _pages.FindOne(pageId).PageControls.Select(p => p.PageControlContent ?? p.PageControlViewValue ?? "module " + p.ModuleId).ToArray();
        }

        [Fact]
        public void Modules_are_added_listed_and_edited()
        {
            // CmsModuleController.Add / Edit.
            var modules = new BusinessServiceFacade<CmsModule, int>();
            // The partial model is serialized with StoreMe into ModuleViewParameters, and
            // DigUpFromString reads it back below.
            var module = new CmsModule
            {
                ModuleName = DatabaseFixture.Unique("module"),
                ModuleDescription = "News list",
                ModuleViewParameters = new CmsMvcPartialModel { PartialViewName = "NewsList" }.StoreMe()
            };
            // The context site and group are stamped before Add, as the form would post them.
            SiteAwareEntityObjectMediator.SetSiteEntity(module);
            modules.Add(module);

            Assert.Contains(new CmsModuleService().FindAll(), p => p.Id == module.Id && p.ModuleName == module.ModuleName);
            var found = modules.FindOne(module.Id);
            Assert.Equal("NewsList", found.ModuleViewParameters.DigUpFromString<CmsMvcPartialModel>().PartialViewName);
            // The edit form shows where the module is available.
            Assert.Equal(found.SiteCategory, ((CmsModuleModel)((ViewResult)new CmsModuleController().Edit(module.Id)).Model).SiteCategory);
            // The description change is saved and then checked on a fresh read.
            found.ModuleDescription = "Latest news";
            modules.Save(found);
            Assert.Equal("Latest news", modules.FindOne(module.Id).ModuleDescription);
        }

        [Fact]
        public void Page_controls_are_added_to_a_region_edited_moved_and_deleted()
        {
            // A template with one region, so Single gives the region that every control below goes
            // into.
            var template = PageTests.AddTemplate("Main");
            var region = template.TemplateRegions.Single();
            var page = PageTests.AddPage(template, DatabaseFixture.Unique("page"));
            var module = new CmsModule { ModuleName = DatabaseFixture.Unique("module"), ModuleViewParameters = new CmsMvcPartialModel().StoreMe() };
            SiteAwareEntityObjectMediator.SetSiteEntity(module);
            new BusinessServiceFacade<CmsModule, int>().Add(module);

            // CmsPageController.Edit (POST) writes the staged controls of the region.
            using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>())
            {
                // Three kinds of control in orders 1, 2 and 3: inline HTML, an MVC partial by view
                // name, and a module reference. They are committed together by the one
                // transaction.
                _controls.AddPageContent(page.Id, new CmsPageControl { TemplateRegionId = region.Id, PageControlContent = "<p>one</p>", PageControlOrder = 1 }, false);
                _controls.AddPagePartialControl(page.Id, region.Id, "Shared/Two", null, false, 2, PageControlTypeKind.MvcPartial);
                _controls.AddModule(page.Id, new CmsPageControl { TemplateRegionId = region.Id, ModuleId = module.Id, PageControlOrder = 3 }, false);
                tran.Commit();
            }
            // Contents follows the order values, so the array reads content, then partial, then
            // module.
            Assert.Equal(new[] { "<p>one</p>", "Shared/Two", "module " + module.Id }, Contents(page.Id));
            var first = _pages.FindOne(page.Id).PageControls.First();
            // The inline HTML control is classified as Content.
            Assert.Equal(PageControlTypeKind.Content, first.CommonPageControlType);

            // CmsPageControlController.Save: the parameters of a partial control; the content of others stays.
            var partial = _controls.FindOne(_pages.FindOne(page.Id).PageControls[1].Id);
            // The model and caption are set on a freshly loaded copy of the partial, which is
            // index 1 in the order.
            partial.PageControlModelValue = "<model />";
            partial.AdminCaption = "Two";
            // Saving a control on its own opens only a control transaction.
            using (var tran = new BusinessServiceTransaction<CmsPageControl>())
            {
                _controls.Save(partial);
                tran.Commit();
            }
            Assert.Equal("<model />", _controls.FindOne(partial.Id).PageControlModelValue);
            Assert.Equal("Two", _controls.FindOne(partial.Id).AdminCaption);
            using (var tran = new BusinessServiceTransaction<CmsPageControl>())
            {
                // Re-saving the content control unchanged must keep its text.
                _controls.Save(_controls.FindOne(first.Id));
                tran.Commit();
            }
            Assert.Equal("<p>one</p>", Contents(page.Id).First());

            // MoveDown / MoveUp.
            _controls.Move(first.Id, false);
            // Moving the first control down swaps it with the partial; moving it back up restores
            // it to the front.
            Assert.Equal(new[] { "Shared/Two", "<p>one</p>", "module " + module.Id }, Contents(page.Id));
            _controls.Move(first.Id, true);
            Assert.Equal("<p>one</p>", Contents(page.Id).First());

            // Delete.
            _controls.Remove(first.Id);
            // After the removal, the two remaining controls keep their relative order.
            Assert.Equal(new[] { "Shared/Two", "module " + module.Id }, Contents(page.Id));
        }
        [Fact]
        public void A_snippet_shows_the_text_of_the_content_it_references()
        {
            var template = PageTests.AddTemplate("Main");
            var page = PageTests.AddPage(template, DatabaseFixture.Unique("page"));
            // The snippet text is held as the body meta value of a content item of a new type.
            var content = ContentTests.AddItem(ContentTests.AddType(CmsContent.ContentBodyMetaFieldName).Id, "<p>snippet</p>", CmsContent.ContentBodyMetaFieldName);

            // CmsPageController.Edit (POST) stores a snippet by reference only.
            using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>())
            {
                // The control carries only PageControlContentId and no text of its own.
                _controls.AddPageSnippet(page.Id, new CmsPageControl { TemplateRegionId = template.TemplateRegions.Single().Id, PageControlContentId = content.Id, PageControlOrder = 1 }, false);
                tran.Commit();
            }
            // CmsContent.Edit saves the content as a new revision
            var edited = new CmsContentModel { Id = content.Id, ContentTypeId = content.ContentTypeId, Content = new CmsContent { CreatedBy = content.CreatedBy, DateCreated = content.DateCreated } }.ToDomainEntity();
            // The edited entity keeps the original creator and creation date; its body is written
            // only after the save, as a meta value.
            new CmsContentService().Save(edited);
            edited.SetMetaValue(CmsContent.ContentBodyMetaFieldName, "<p>edited snippet</p>", typeof(string), true);

            // the editor, the preview and the public page
            Assert.Equal(new[] { "<p>edited snippet</p>" }, Contents(page.Id));
            // The editor, the preview and the lookup by URL all resolve the snippet to the latest
            // body, so the reference follows the edit.
            Assert.Equal("<p>edited snippet</p>", _pages.PreviewPage(page.Id).PageControls.Single().PageControlContent);
            Assert.Equal("<p>edited snippet</p>", _pages.GetPageByUrl(page.PageUrl).PageControls.Single().PageControlContent);
        }

        [Fact]
        public void Saving_a_content_control_alone_stores_its_text()
        {
            var template = PageTests.AddTemplate("Main");
            var page = PageTests.AddPage(template, DatabaseFixture.Unique("page"));
            using (var tran = new BusinessServiceTransaction<CmsPage>().With<CmsPageControl>())
            {
                _controls.AddPageContent(page.Id, new CmsPageControl { TemplateRegionId = template.TemplateRegions.Single().Id, PageControlContent = "<p>one</p>", PageControlOrder = 1 }, false);
                tran.Commit();
            }

            // CmsPageControlController.Save with the control's new text.
            var control = _controls.FindOne(_pages.FindOne(page.Id).PageControls.Single().Id);
            // Only the text changes, on a freshly loaded control. The save runs without any page
            // transaction open.
            control.PageControlContent = "<p>two</p>";
            using (var tran = new BusinessServiceTransaction<CmsPageControl>())
            {
                _controls.Save(control);
                tran.Commit();
            }
            Assert.Equal(new[] { "<p>two</p>" }, Contents(page.Id));
        }

        [Fact]
        public void A_content_module_set_with_the_editor_fields_lists_the_items_of_its_content_type()
        {
            // One item of a new type is enough for the rendered list to hold exactly one entry.
            var type = ContentTests.AddType();
            ContentTests.AddItem(type.Id, "first item");

            // CmsPageController.AddContentModule, then the fields of ContentModuleAdmin (without their _Id ending)
            // as CmsPageController.Edit and CmsPageControlController.Save bind them.
            var control = new CmsPageControl
            {
                PageControlTypeKey = (int)PageControlTypeKind.ContentModule,
                PageControlViewValue = new CmsMvcPartialModel { ActionController = "CmsContentModule", ActionName = "RenderContentModule", PartialModelType = typeof(ContentModuleModel).FullName, PartialAdministrationViewName = "ContentModuleAdmin" }.StoreMe()
            };
            // The keys are the editor's field names. Sources[0] defines one source named Items
            // over the new type, with Where.Type None, no order field and page size 0. The
            // Nustache template loops over Items and prints each ContentTitle.
            control.SaveCmsMvcPartialControlParameters(null, new NameValueCollection
            {
                { "ActionController", "CmsContentModule" }, { "ActionName", "RenderContentModule" },
                { "Template", "{{#Items}}<li>{{ContentTitle}}</li>{{/Items}}" },
                { "Sources[0].Name", "Items" }, { "Sources[0].ContentTypeId", type.Id.ToString() }, { "Sources[0].OrderField", "" },
                { "Sources[0].Where.Type", "None" }, { "Sources[0].Where.ParameterName", "" }, { "Sources[0].Where.Value", "" },
                { "Sources[0].Pager.PageSize", "0" }, { "Sources[0].Pager.PageKey", "" }, { "Sources[0].Pager.VisibleLinkCount", "0" }
            });

            // the public page renders it with CmsContentModule.RenderContentModule
            DependencyServiceLocator.Current.SetDefaultService<ITemplateResolver>(new NustacheTemplateResolver());
            // Reads back the stored parameters; PartialViewModel is expected to be the bound
            // ContentModuleModel.
            dynamic parameters = control.GetCmsMvcPartialControlParameters();
            // as the page's RenderAction: a child action
            var routeData = new RouteData();
            // A ParentActionViewContext data token is what MVC checks to treat a request as a
            // child action, as RenderAction would set it.
            routeData.DataTokens["ParentActionViewContext"] = new ViewContext();
            var controller = new CmsContentModuleController { ControllerContext = new ControllerContext { RouteData = routeData } };
            var result = (ContentResult)controller.RenderContentModule((ContentModuleModel)parameters.PartialViewModel);
            // The single item renders as one list entry showing its title.
            Assert.Equal("<li>first item</li>", result.Content);
        }
    }
}
