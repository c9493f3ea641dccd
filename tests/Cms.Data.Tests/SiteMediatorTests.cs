/*
 * Checks how the site mediator stamps ownership on a command parameter from the context site,
 * which is id 12 in group 5. A plain call sets both group and site. The category call keeps only
 * the group for SiteGroup and clears both for AllSiteGroups. The same parameter object is reused,
 * so each call overwrites the values of the call before it.
 */
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Xunit;

namespace Cms.Data.Tests
{
    public class SiteMediatorTests
    {
        [Fact]
        public void Parameters_are_placed_at_the_context_site_its_group_or_no_site_by_category()
        {
            FakeContext.Install(new CmsSite { Id = 12, SiteGroupId = 5 });
            var parameter = new CmsTemplateSelectAllCommandParameter();

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            // The expected arrays are ordered group first, then site.
            Assert.Equal(new int?[] { 5, 12 }, new[] { parameter.SiteGroupId, parameter.SiteId });

            SiteAwareEntityObjectMediator.SetSiteEntityByCategory(parameter, SiteAwareCategory.SiteGroup);
            Assert.Equal(new int?[] { 5, null }, new[] { parameter.SiteGroupId, parameter.SiteId });

            SiteAwareEntityObjectMediator.SetSiteEntityByCategory(parameter, SiteAwareCategory.AllSiteGroups);
            Assert.Equal(new int?[] { null, null }, new[] { parameter.SiteGroupId, parameter.SiteId });
        }
    }
}
