/*
 * Tests content types and content items against the database that DatabaseFixture migrates and
 * seeds; the fixture is shared by every test in the "Database" collection. AddType and AddItem
 * create their rows through the same services, models and steps as the admin controllers, so the
 * tests check what a posted form would produce. Each test then works on its own uniquely named
 * type, so rows left by earlier runs or other tests do not affect its lists or counts. The item
 * test relies on the first item's revisions and the fixture's context user as its author.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable;
using Lannorex.ContentManagementFramework.DataAccess;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Xunit;

namespace Cms.Database.Tests
{
    /// <summary>
    /// Content types with their fields and view, and content items, as CmsContentType and
    /// CmsContent call them.
    /// </summary>
    [Collection("Database")]
    public class ContentTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so these services are never
        /// shared between tests.
        /// </summary>
        private readonly CmsContentTypeService _types = new CmsContentTypeService();
        private readonly CmsContentService _contents = new CmsContentService();

        /// <summary>
        /// Kept for its Context, whose user is expected as the author of the newest revision.
        /// </summary>
        private readonly DatabaseFixture _db;

        /// <summary>
        /// Runs before every test, so the connection string is registered again each time.
        /// </summary>
        public ContentTests(DatabaseFixture db)
        {
            _db = db;
            // The view builder runs its DDL on the connection configured for contents.
            CmsDataRepositoryConfiguration.RegisterConnectionString<CmsContent>(db.ConnectionString);
        }

        /// <summary>
        /// CmsContentType.Add, then AddMeta: a type whose items have a title (or the given field), and its view.
        /// </summary>
        internal static CmsContentType AddType(string field = "ContentTitle")
        {
            // A unique name lets the listing assertions find this type even when the database
            // holds types from earlier runs.
            var type = new CmsContentTypeModel { ContentTypeName = DatabaseFixture.Unique("type") }.ToDomainEntity();
            SiteAwareEntityObjectMediator.SetSiteEntity(type);
            new CmsContentTypeService().Add(type);
            // The scheme is changed once when the type exists and again at 665, after its field
            // link is stored, so the second call sees the field.
            ContentSchemeManager.ChangeSchemeForType(type.Id);
            // The link ties the field to this type only through the "Content" + id parameter.
            new BusinessServiceFacade<CmsEntityMetaFieldLink, int>().Add(new CmsEntityMetaFieldLink
            {
                EntityMetaField = new CmsEntityMetaField { MetaFieldName = field, MetaFieldType = TypeInterpreter.GetTypeName(typeof(string)), IsSystem = true },
                DisplayLabel = field,
                EntityTypeParameter = "Content" + type.Id,
                MetaFieldValues = ""
            });
            ContentSchemeManager.ChangeSchemeForType(type.Id);
            return type;
        }

        [Fact]
        public void Content_types_are_added_listed_renamed_and_deleted()
        {
            var type = AddType();
            // FindAllNonSystem must list the new type under its stored name and must not list any
            // system type.
            Assert.Contains(_types.FindAllNonSystem(), t => t.Id == type.Id && t.ContentTypeName == type.ContentTypeName);
            Assert.DoesNotContain(_types.FindAllNonSystem(), t => t.IsSystemType);

            // EditDetails.
            _types.Save(new CmsContentTypeModel { Id = type.Id, ContentTypeName = type.ContentTypeName + "x", SiteId = type.SiteId, SiteGroupId = type.SiteGroupId }.ToDomainEntity());
            Assert.Equal(type.ContentTypeName + "x", _types.FindOne(type.Id).ContentTypeName);

            _types.Remove(type.Id);
            // FindOne returns null for the removed id, not an exception.
            Assert.Null(_types.FindOne(type.Id));
        }

        [Fact]
        public void Content_items_are_listed_through_the_view_of_their_type_edited_and_deleted()
        {
            var type = AddType();
            var first = AddItem(type.Id, "first");
            var second = AddItem(type.Id, "second");

            // CmsContent.Index: a page of the items, in the order they were added, and their number.
            Assert.Equal(new[] { "first", "second" }, GenericContentService.GetAll(type.Id).OrderBy(p => p["PublicContentId"]).Skip(0).Take(20).ToList().Select(p => p["ContentTitle"]));
            Assert.Equal(2, GenericContentService.GetAll(type.Id).Count());
            // A view of one item still counts both.
            Assert.Equal(2, _contents.FindForContentType(type.Id, 0, 1).TotalCount);

            // CmsContent.Edit: the model loads the item with its values; the post saves both, as a new revision.
            var model = new CmsContentModel(first.Id, 0);
            Assert.Equal(type.Id, model.ContentTypeId);
            Assert.Equal("first", model.Metas.Single(m => m.Name == "ContentTitle").Value);
            // A new entity with the first item's Id, keeping its original creator and creation
            // date, so the save adds a revision of that item.
            var content = new CmsContentModel { Id = first.Id, ContentTypeId = type.Id, Content = new CmsContent { CreatedBy = first.CreatedBy, DateCreated = first.DateCreated } }.ToDomainEntity();
            _contents.Save(content);
            content.SetMetaValue("ContentTitle", "third", typeof(string), true);

            // CmsContent.Revisions: the revisions of the item, with their authors.
            var revisions = GenericContentService.GetAllRevisions(type.Id).Where(p => p.PropertyEquals("PublicContentId", first.Id))
                .JoinWith<CmsUser>(p => p.Id, "LastUpdatedBy", p => new { p.Firstname, p.Lastname })
                .OrderByDescending(p => p["Id"])
                .SelectProperties("Id", "ContentTitle", "DateLastUpdated", "LastUpdatedBy")
                .ToList();
            // Ordered by revision Id, newest first: "third" from the edit, then "first" from the
            // item's creation.
            Assert.Equal(new object[] { "third", "first" }, revisions.Select(p => p["ContentTitle"]));
            // The stored value is an object, so it is converted before being compared with the
            // fixture's context user.
            Assert.Equal(_db.Context.ContextUser.Id, System.Convert.ToInt32(revisions[0]["LastUpdatedBy"]));

            // CmsContent.Delete.
            _contents.Remove(second.Id);
            // Only the edited item remains, and the removed second item is gone from the listing.
            Assert.Equal(new[] { content.Id }, GenericContentService.GetAll(type.Id).ToList().Select(p => p.Id));
        }

        /// <summary>
        /// CmsContent.Add: the item, then its posted field values.
        /// </summary>
        internal static CmsContent AddItem(int typeId, string title, string field = "ContentTitle")
        {
            var model = new CmsContentModel(0, typeId)
            {
                Metas = new List<CmsEntityMetaModel> { new CmsEntityMetaModel { Name = field, Type = typeof(string).FullName, Value = title } }
            };
            var content = model.ToDomainEntity();
            content.Id = 0;
            SiteAwareEntityObjectMediator.SetSiteEntity(content);
            new CmsContentService().Add(content);
            // The field values are written only after Add, one call per posted meta, with each
            // type resolved from its full name.
            foreach (var meta in model.Metas)
            {
                content.SetMetaValue(meta.Name, meta.Value, System.Type.GetType(meta.Type), true);
            }
            return content;
        }
    }
}
