using System;
using System.Linq;
using Lannorex.ContentManagementFramework.DataAccess;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.DataAccess.ExpressionSlicers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cms.Data.Tests
{
    public class SiteSlicerTests
    {
        [Fact]
        public void Site_scoped_rows_are_narrowed_to_the_context_site_and_its_group()
        {
            FakeContext.Install(new CmsSite { Id = 12, SiteGroupId = 5 });
            DataAccessPolicy.Register(type => "Data Source=127.0.0.1;Initial Catalog=cms");

            var slicer = (Func<CmsTemplate, bool>)SlicerServiceFacade.Current.ResolveForType(typeof(CmsTemplate)).Compile();
            Func<int?, int?, CmsTemplate> row = (group, site) => new CmsTemplate { SiteGroupId = group, SiteId = site };

            // Shared by all sites, shared by the group, and the site's own rows pass.
            Assert.True(slicer(row(null, null)));
            Assert.True(slicer(row(5, null)));
            Assert.True(slicer(row(5, 12)));
            // Another site of the group, another group, and a site id without its group do not.
            Assert.False(slicer(row(5, 13)));
            Assert.False(slicer(row(7, null)));
            Assert.False(slicer(row(null, 12)));
        }
    }
}
