using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Xunit;

namespace Cms.Domain.Tests
{
    /// <summary>
    /// Every site scoped query and save works out from SiteId and SiteGroupId whether an object
    /// belongs to one site, to a site group or to all site groups.
    /// </summary>
    public class SiteCategoryTests
    {
        [Fact]
        public void CategoryFollowsSiteAndSiteGroup()
        {
            Assert.Equal(SiteAwareCategory.Site, new CmsPageSelectAllCommandParameter { SiteId = 3, SiteGroupId = 2 }.SiteCategory);
            Assert.Equal(SiteAwareCategory.SiteGroup, new CmsPageSelectAllCommandParameter { SiteGroupId = 2 }.SiteCategory);
            Assert.Equal(SiteAwareCategory.SiteGroup, new CmsPageSelectAllCommandParameter { SiteId = 0, SiteGroupId = 2 }.SiteCategory);
            Assert.Equal(SiteAwareCategory.AllSiteGroups, new CmsPageSelectAllCommandParameter().SiteCategory);
            Assert.Equal(SiteAwareCategory.Site, new CmsTemplate { SiteId = 3 }.SiteCategory);
        }
    }
}
