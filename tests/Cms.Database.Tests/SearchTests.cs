/*
 * Adds a page and a media item whose names share one search word. It then checks that
 * SearchInAreas finds both, in the order the areas are asked for, and finds nothing for a word in
 * neither name. The media item needs a folder and an uploaded file first, because AddMany takes
 * the folder's Id and the content row refers to the file's Id.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Xunit;

namespace Cms.Database.Tests
{
    /// <summary>
    /// The admin search over the registered areas, as CmsSearchController.Search calls it.
    /// </summary>
    [Collection("Database")]
    public class SearchTests
    {
        public SearchTests(DatabaseFixture db)
        {
        }

        [Fact]
        public void Pages_and_media_are_found_by_a_word_of_their_names()
        {
            var word = DatabaseFixture.Unique("find");
            var page = TestPages.Add(word + "page", true);
            var folder = new CmsMedia { FolderName = DatabaseFixture.Unique("folder") };
            new CmsMediaService().Add(folder);
            var file = new CmsMediaFileService().UploadToMediaFile("a.png", 3, 1);
            new CmsMediaContentService().AddMany(new[]
            {
                new CmsAdminMediaContent { Name = word + "media", MetaCode = "m", FileId = file.Id, BlockFromSearchEngines = true }
            }, folder.Id);

            // Areas are asked for as Pages then Media, which is the order the first assertion
            // expects.
            var results = CmsSearchController.SearchInAreas(word, new[] { "Pages", "Media" }).ToList();

            Assert.Equal(new[] { "Pages:" + word + "page", "Media:" + word + "media" }, results.Select(r => r.SearchArea + ":" + r.Title));
            Assert.Equal(page.Id, results[0].Id);
            Assert.Empty(CmsSearchController.SearchInAreas(word + "none", new[] { "Pages", "Media" }));
        }
    }
}
