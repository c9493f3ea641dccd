/*
 * Builds a CmsSiteEntities graph with one item of each site entity kind, turns it into a string
 * with StoreMe and reads it back with DigUpFromString. It then checks that the copy keeps the same
 * values. These include plain values, a DateTime, a GUID and one element in each nested list.
 */
using System;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Xunit;

namespace Cms.Domain.Tests
{
    /// <summary>
    /// Site export and clone (CmsSiteImportExportManager) store a site's entities as XML with
    /// StoreMe and read them back with DigUpFromString.
    /// </summary>
    public class SiteEntitiesSerializationTests
    {
        [Fact]
        public void SiteEntitiesSurviveStoreAndDigUp()
        {
            // A fixed DateTime, so the value read back can be compared for equality with the one
            // that was stored.
            var start = new DateTime(2013, 5, 1, 10, 0, 0);
            var entities = new CmsSiteEntities
            {
                Site = new CmsSite { Id = 3, SiteName = "Main", SiteGroupId = 2 },
                SiteGroup = new CmsSiteGroup { Id = 2, SiteGroupName = "Group" },
                Pages = new List<CmsPage>
                {
                    new CmsPage { Id = 10, PublicPageId = 7, ParentPageId = 1, SiteId = 3, TemplateId = 4, PageName = "About",
                                  PageUrl = "/about", PageBehaviourTypeKey = 1, IsPublished = true, PublishStartDate = start,
                                  WorkflowId = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e"), IsLatestCompletedRevision = true }
                },
                Media = new List<CmsMedia> { new CmsMedia { Id = 5, FolderName = "Images", ParentMediaId = 1 } },
                MediaFiles = new List<CmsMediaFile> { new CmsMediaFile { Id = 8, LinkedFileName = "a.png", FileSize = 1024, MimeTypeId = 2 } },
                MediaContentFileLinks = new List<CmsMediaContentFileLink> { new CmsMediaContentFileLink { MediaContentId = 6, MediaFileId = 8, IsPrimary = true } },
                Contents = new List<CmsContent> { new CmsContent { Id = 11, ContentTypeId = 9, SiteId = 3 } },
                Modules = new List<CmsModule> { new CmsModule { Id = 12, ModuleName = "News", PackageId = "pkg" } }
            };

            // StoreMe gives the stored string form and DigUpFromString<CmsSiteEntities> builds a
            // new graph from it; the assertions below read only from this copy, never from
            // entities.
            var copy = entities.StoreMe().DigUpFromString<CmsSiteEntities>();

            Assert.Equal("Main", copy.Site.SiteName);
            Assert.Equal(2, copy.Site.SiteGroupId);
            Assert.Equal("Group", copy.SiteGroup.SiteGroupName);
            var page = copy.Pages[0];
            // Eleven page properties are checked in one step by packing the expected and actual
            // values into object arrays. Assert.Equal compares them element by element, so both
            // arrays must list the properties in the same order. A mismatch is reported at the
            // index of the property that differs.
            Assert.Equal(new object[] { 10, 7, 1, 3, 4, "About", "/about", 1, true, start, true },
                         new object[] { page.Id, page.PublicPageId, page.ParentPageId, page.SiteId, page.TemplateId, page.PageName,
                                        page.PageUrl, page.PageBehaviourTypeKey, page.IsPublished, page.PublishStartDate, page.IsLatestCompletedRevision });
            // The GUID is compared with the one on the original page instead of with a second
            // literal.
            Assert.Equal(entities.Pages[0].WorkflowId, page.WorkflowId);
            // Each nested list held one element; reading one property from each element shows that
            // the list and its element both came back.
            Assert.Equal(1, copy.Media[0].ParentMediaId);
            Assert.Equal(1024, copy.MediaFiles[0].FileSize);
            Assert.Equal(8, copy.MediaContentFileLinks[0].MediaFileId);
            Assert.Equal(9, copy.Contents[0].ContentTypeId);
            Assert.Equal("pkg", copy.Modules[0].PackageId);
        }
    }
}
