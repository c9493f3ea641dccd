/*
 * Runs the media parts of the CMS against the test database: folders through CmsMediaService,
 * stored file records through CmsMediaFileService, contents through CmsMediaContentService and
 * tags through a generic BusinessServiceFacade. Each test creates its own folders with AddFolder
 * and then works only with their ids. Contents tie files to folders, so deleting, moving and
 * searching always start from a folder or content the test made itself. Some steps go through
 * controllers given a FakeHttpContext, so that paths map as TestCmsContext maps them, and files on
 * disk are checked under the mapped AssetUploadPath. In xUnit, test classes in the "Database"
 * collection do not run in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.BusinessService;
using Telerik.Web.Mvc.UI;
using Xunit;

namespace Cms.Database.Tests
{
    /// <summary>
    /// Media folders, files, tags and contents, as CmsMedia, CmsMediaContent, CmsMediaContentTag and
    /// CmsMediaPicker call them.
    /// </summary>
    [Collection("Database")]
    public class MediaTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own three service
        /// objects.
        /// </summary>
        private readonly CmsMediaService _media = new CmsMediaService();
        private readonly CmsMediaFileService _files = new CmsMediaFileService();
        private readonly CmsMediaContentService _contents = new CmsMediaContentService();

        /// <summary>
        /// xUnit passes in the shared fixture of the Database collection. The tests here use only
        /// the services and read nothing from it.
        /// </summary>
        public MediaTests(DatabaseFixture db)
        {
        }

        /// <summary>
        /// Builds the folder the way the admin save model does, through ConvertToMedia, and then
        /// adds it. The callers read folder.Id right after this, so they depend on Add setting Id
        /// on the object it is given. A null parentId makes a top-level folder.
        /// </summary>
        private CmsMedia AddFolder(int? parentId = null, string name = null)
        {
            var folder = new CmsAdminMediaSaveModel { FolderName = name ?? DatabaseFixture.Unique("folder"), ParentMediaId = parentId }.ConvertToMedia();
            _media.Add(folder);
            return folder;
        }

        [Fact]
        public void Folders_are_added_listed_moved_and_deleted_with_their_files()
        {
            // sub lies under folder; other is a separate top-level folder that sub is moved into
            // later.
            var folder = AddFolder();
            var sub = AddFolder(folder.Id);
            var other = AddFolder();

            // The database may hold other folders, so this only checks that the new folder is
            // among those listed.
            Assert.Contains(_media.FindWithMimeType("all"), m => m.Id == folder.Id);
            // folder was created in this test with exactly one child, so its SubFolders are just
            // sub.
            Assert.Equal(new[] { sub.Id }, _media.FindOne(folder.Id).SubFolders.Select(m => m.Id));

            // Edit: the sub-folder is renamed; ChangeFolderParent: it moves under the other folder.
            _media.Save(new CmsAdminMediaSaveModel { Id = sub.Id, FolderName = sub.FolderName + "x", ParentMediaId = folder.Id }.ConvertToMedia());
            Assert.Equal(sub.FolderName + "x", _media.FindOne(sub.Id).FolderName);
            // The folder is read back before its parent is changed, so Save gets the stored record
            // with the new name.
            var moved = _media.FindOne(sub.Id);
            moved.ParentMediaId = other.Id;
            _media.Save(moved);
            // The ?? lets the assertion pass whether SubFolders comes back null or empty once
            // folder has no children.
            Assert.Empty(_media.FindOne(folder.Id).SubFolders ?? new CmsMedia[0]);
            Assert.Contains(_media.FindAllWithSubfolders(), m => m.Id == sub.Id && m.ParentMediaId == other.Id);

            // Edit with Delete: the files of the folder tree go, then the folder.
            var file = _files.UploadToMediaFile("a.txt", 9, 3);
            // The content links the uploaded file to sub, which puts the file inside the moved
            // tree.
            _contents.AddMany(new[] { new CmsAdminMediaContent { Name = "a", MetaCode = "a", FileId = file.Id } }, sub.Id);
            // Searching by both folder ids of the tree finds the one file through its content in
            // sub.
            var files = _files.FindByFolderIds(new[] { other.Id, sub.Id }).ToList();
            Assert.Equal(new[] { file.Id }, files.Select(f => f.Id));
            // The file records are removed first and the folders after them. The two asserts rely
            // on FindOne giving null for a removed id.
            _files.RemoveByIds(files.Select(f => f.Id));
            _media.Remove(other.Id);
            _media.Remove(sub.Id);
            Assert.Null(_files.FindOne(file.Id));
            Assert.Null(_media.FindOne(sub.Id));
        }

        [Fact]
        public void Deleting_a_folder_removes_the_files_of_every_folder_under_it()
        {
            // The folders are listed by name: the deepest one, moved under the sub-folder, comes first.
            var tree = DatabaseFixture.Unique("tree");
            var deepest = AddFolder(null, tree + "a");
            var folder = AddFolder(null, tree + "b");
            var sub = AddFolder(folder.Id, tree + "c");
            // The folder is read back before it is moved, so Save gets the stored record rather
            // than the object AddFolder built. The tree is then folder > sub > deepest.
            var moved = _media.FindOne(deepest.Id);
            moved.ParentMediaId = sub.Id;
            _media.Save(moved);
            // The file hangs from deepest, two levels below the folder that is deleted, so only a
            // delete that reaches every level removes it.
            var file = _files.UploadToMediaFile("b.txt", 9, 3);
            _contents.AddMany(new[] { new CmsAdminMediaContent { Name = "b", MetaCode = "b", FileId = file.Id } }, deepest.Id);
            // The file is put on disk where its record says it is stored, so the delete has a real
            // file to remove. CreateDirectory does nothing if the directory already exists.
            var stored = Path.Combine(new TestCmsContext().MapPath(CmsConfiguration.AssetUploadPath), file.LinkedFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(stored));
            File.WriteAllText(stored, "b");

            // CmsMediaController.Edit with Delete: the stored file goes with its record.
            new CmsMediaController().Edit(new CmsAdminMediaSaveModel { Id = folder.Id, Delete = "Delete" });

            // Only the top folder was deleted, yet both the record and the file on disk must be
            // gone.
            Assert.Null(_files.FindOne(file.Id));
            Assert.False(File.Exists(stored));
        }

        [Fact]
        public void Tags_are_added_renamed_listed_and_deleted()
        {
            // The generic facade keyed by int does all four tag operations here.
            var tags = new BusinessServiceFacade<CmsMediaContentTag, int>();
            var name = DatabaseFixture.Unique("tag");
            tags.Add(new CmsMediaContentTag { TagName = name });
            // The tag is looked up by name to get its id. Single fails the test unless exactly one
            // tag has that name.
            var tag = tags.FindAll().Single(t => t.TagName == name);

            // A Save that carries only the Id and a new name changes the name of that tag.
            tags.Save(new CmsMediaContentTag { Id = tag.Id, TagName = name + "x" });
            Assert.Equal(name + "x", tags.FindOne(tag.Id).TagName);

            // Remove needs nothing but the Id.
            tags.Remove(new CmsMediaContentTag { Id = tag.Id });
            Assert.DoesNotContain(tags.FindAll(), t => t.Id == tag.Id);
        }

        [Fact]
        public void Uploaded_files_become_tagged_contents_found_by_keyword_edited_moved_and_deleted()
        {
            var folder = AddFolder();
            var other = AddFolder();
            var tagName = DatabaseFixture.Unique("tag");
            var tags = new BusinessServiceFacade<CmsMediaContentTag, int>();
            tags.Add(new CmsMediaContentTag { TagName = tagName });
            var tag = tags.FindAll().Single(t => t.TagName == tagName);
            var file = _files.UploadToMediaFile("photo.png", string.Empty, 3, 1234, 20, 30, null);
            var name = DatabaseFixture.Unique("photo");

            // CmsMediaContent.Add: one content per uploaded file, with its tags (XML to cms_sp_MediaContentAddMany).
            _contents.AddMany(new List<CmsAdminMediaContent>
            {
                new CmsAdminMediaContent { Name = name, MetaCode = name, Description = "d", FileId = file.Id, Tags = new[] { tag.Id } }
            }, folder.Id);

            // The folder is new in this test, so Single checks that it holds exactly the one
            // content just added.
            var content = _media.FindOne(folder.Id).MediaContents.Single();
            // TotalMediaContent counts the folder's contents, which is 1 here.
            Assert.Equal(1, _media.FindWithMimeType("all").Single(m => m.Id == folder.Id).TotalMediaContent);
            Assert.Equal(name, content.MediaContentName);
            Assert.Equal(file.Id, content.MainFile.Id);
            Assert.Equal("image/png", content.MainFile.ContentType);
            Assert.Equal(file.LinkedFileName, _files.FindOne(file.Id).LinkedFileName);
            // A keyword search finds the content both by its tag name, limited to folder, and by
            // its own name with no folder given.
            Assert.Equal(new[] { content.Id }, _contents.FindByKeywords(tagName, folder.Id).Select(c => c.Id));
            Assert.Equal(new[] { content.Id }, _contents.FindByKeywords(name).Select(c => c.Id));

            // CmsMediaContent.Edit (its tags shown and cleared) and CmsMedia.ChangeContentFolder.
            var edited = _contents.FindOne(content.Id);
            // Tags come back as the ids that were given to AddMany.
            Assert.Equal(new[] { tag.Id }, edited.Tags);
            // The cleared tags, new description, search block and move to other are all written by
            // a single Save.
            edited.Tags = new int[0];
            edited.Description = "changed";
            edited.BlockFromSearchEngines = true;
            edited.MediaId = other.Id;
            _contents.Save(edited);
            edited = _contents.FindOne(content.Id);
            Assert.Equal("changed", edited.Description);
            Assert.True(edited.BlockFromSearchEngines);
            Assert.Equal(other.Id, edited.MediaId);
            // The tag name no longer finds anything, so Save rewrites the tag links as well as the
            // fields.
            Assert.Empty(_contents.FindByKeywords(tagName));

            // CmsMediaContent.Action "delete".
            _contents.Remove(content.Id);
            Assert.Null(_contents.FindOne(content.Id));
        }

        [Fact]
        public void The_picker_saves_an_uploaded_file_as_content_and_lists_it()
        {
            var folder = AddFolder();
            var file = _files.UploadToMediaFile("doc.pdf", 8, 10);
            var title = DatabaseFixture.Unique("doc");

            // CmsMediaPicker.SaveMediaContent.
            var content = new CmsMediaContent { MediaId = folder.Id, MetaCode = title, MediaContentName = title };
            // Add must fill in content.Id, since the link is built from it. The primary link is
            // what MainFile is checked against below.
            _contents.Add(content);
            new BusinessServiceFacade<CmsMediaContentFileLink, int>().Add(new CmsMediaContentFileLink { MediaContentId = content.Id, MediaFileId = file.Id, IsPrimary = true });

            // CmsMediaPicker.Load: all contents of the site, filtered by folder.
            var listed = _contents.FindAll().Single(c => c.MediaId == folder.Id);
            Assert.Equal(title, listed.MediaContentName);
            Assert.Equal("application/pdf", listed.MainFile.ContentType);
        }

        [Fact]
        public void A_file_is_served_by_its_code_resized_and_replaced_with_its_resized_copies()
        {
            // CmsMediaContent.UploadFile and Add: a JPEG without a resolution (as ImageMagick writes one).
            var code = DatabaseFixture.Unique("code");
            // The upload posts one blank 200 by 100 JPEG. The returned record's Id and
            // LinkedFileName are used throughout the rest of this test.
            var file = new FileUploader("a.jpg", new FakePostedFiles("image/jpeg", Jpeg(200, 100)), new FakeSession()).Upload(0, 1);
            _contents.AddMany(new[] { new CmsAdminMediaContent { Name = code, MetaCode = code, FileId = file.Id } }, AddFolder().Id);

            // media/code/{code}: the file, 50 pixels wide with ?w=50; an unknown code answers 404.
            var controller = new CmsBaseFrontEndController();
            // The action maps paths through the context's Server, so the paths it returns can be
            // compared with the one built here.
            controller.ControllerContext = new ControllerContext(new FakeHttpContext(), new RouteData(), controller);
            // With no size given, the result is the stored upload itself.
            Assert.Equal(Path.Combine(new TestCmsContext().MapPath(CmsConfiguration.AssetUploadPath), file.LinkedFileName), ((FilePathResult)controller.GetMediaContentByCode(code, null, null)).FileName);
            // With a width of 50 the action returns a resized copy at another path, whose width is
            // then checked.
            var resized = ((FilePathResult)controller.GetMediaContentByCode(code, 50, null)).FileName;
            // The using disposes the Image, because Image.FromFile keeps the file locked until
            // then and the replace below must be able to delete it.
            using (var image = Image.FromFile(resized))
            {
                Assert.Equal(50, image.Width);
            }
            // code + "x" matches no content, so the action answers HttpNotFoundResult instead of
            // throwing.
            Assert.IsType<HttpNotFoundResult>(controller.GetMediaContentByCode(code + "x", null, null));

            // CmsMediaContent.Edit with a new file: the resized copy goes with the replaced file.
            new FileUploader("b.jpg", new FakePostedFiles("image/jpeg", Jpeg(300, 150)), new FakeSession()).Upload(0, 1, file.Id);
            // The upload given file.Id replaces that file, and the resized copy made earlier must
            // be gone with it.
            Assert.False(File.Exists(resized));
        }

        /// <summary>
        /// Encodes a blank bitmap of the given size as JPEG in memory. ToArray copies the bytes out
        /// before the stream is disposed.
        /// </summary>
        private static byte[] Jpeg(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        [Fact]
        public void The_editor_browses_a_subfolder_path()
        {
            var parent = AddFolder();
            var sub = AddFolder(parent.Id);
            var controller = new CmsMediaForEditorController();
            // Browse maps paths through this context, as the front-end controller does above.
            controller.ControllerContext = new ControllerContext(new FakeHttpContext(), new RouteData(), controller);

            // CmsMediaForEditor.Browse of "/Parent/Sub/": the subfolder, which holds no image.
            var browse = Task.Run(() => controller.Browse("/" + parent.FolderName + "/" + sub.FolderName + "/"));
            Assert.True(browse.Wait(TimeSpan.FromSeconds(30)));
            // For the path /Parent/Sub/, the result's Path is the last folder name alone.
            Assert.Equal(sub.FolderName, ((BrowseResult)browse.Result.Data).Path);

            // A folder that no media record has, e.g. one deleted meanwhile: no files.
            browse = Task.Run(() => controller.Browse("/" + DatabaseFixture.Unique("folder") + "/"));
            Assert.True(browse.Wait(TimeSpan.FromSeconds(30)));
            // A folder name that no record has gives an empty Files list rather than an error.
            Assert.Empty(((BrowseResult)browse.Result.Data).Files);
        }
    }
}
