/*
 * Builds a Razor template and one content page on it, and returns the saved page so callers can
 * use its Id and PageUrl. Both the template and the page go through
 * SiteAwareEntityObjectMediator.SetSiteEntity before they are added. The completed flag lets a
 * caller ask for a live page or one still waiting as a draft.
 */
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;

namespace Cms.Database.Tests
{
    /// <summary>
    /// A content page on a template of site 1, added as CmsPageController.Add adds it.
    /// </summary>
    public static class TestPages
    {
        public static CmsPage Add(string name, bool completed)
        {
            var template = new CmsTemplate
            {
                TemplateName = DatabaseFixture.Unique("template"),
                TemplateUrl = "~/Views/Shared/_Layout.cshtml",
                TemplateTypeKey = (int)CmsTemplateTypeKind.MvcRazor
            };
            SiteAwareEntityObjectMediator.SetSiteEntity(template);
            new CmsTemplateService().Add(template);

            var pageService = new CmsPageService();
            var model = new CmsAdminPageModel
            {
                TemplateId = template.Id,
                PageName = name,
                PageTitle = name,
                PageUrl = "/" + name,
                PageBehaviourTypeKey = (int)CmsPageBehaviourTypeKind.Content,
                PageTypeKey = (int)template.TemplateType.Convert(),
                IsVisible = true,
                IsPublished = true
            };
            // With no root page yet, ParentPageId is left null.
            var root = pageService.RootPage;
            model.ParentPageId = root != null ? root.Id : (int?)null;
            var page = model.ConvertToPage(false);
            // Workflow tests pass false for a draft and true for a live page.
            page.IsLatestCompletedRevision = completed;
            SiteAwareEntityObjectMediator.SetSiteEntity(page);
            // The page is added in its own committed transaction.
            using (var tran = new BusinessServiceTransaction<CmsPage>())
            {
                pageService.Add(page);
                tran.Commit();
            }
            return page;
        }
    }
}
