/*
 * Covers meta field definitions and their values on the migrated database. AddLink creates a field
 * together with its link to an entity type name. The first test lists, edits, reorders and deletes
 * the links of one unique type name. The second test writes site values for a defined field and
 * for a name that no link defines, then reads both back from a fresh load of site 1.
 */
using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Xunit;

namespace Cms.Database.Tests
{
    /// <summary>
    /// Meta fields of an entity type and their values, as CmsMetaField, the CmsBaseEntityMetaFieldLink
    /// controllers and CmsSiteMetaFields.Values call them.
    /// </summary>
    [Collection("Database")]
    public class MetaFieldTests
    {
        /// <summary>
        /// The generic facade adds, finds and saves links. The link service below handles the
        /// per-type listing, reordering and removal.
        /// </summary>
        private readonly BusinessServiceFacade<CmsEntityMetaFieldLink, int> _links = new BusinessServiceFacade<CmsEntityMetaFieldLink, int>();
        private readonly CmsEntityMetaFieldLinkService _linkService = new CmsEntityMetaFieldLinkService();

        public MetaFieldTests(DatabaseFixture db)
        {
        }

        /// <summary>
        /// The entity of CmsBaseEntityMetaFieldLinkController.ProcessModel for a new field.
        /// </summary>
        private CmsEntityMetaFieldLink AddLink(string typeParameter, string name)
        {
            // The field is built inline with the link. After the single Add, the test expects the
            // link's EntityMetaFieldId to name a stored field. The field's type is the string type
            // name from TypeInterpreter, and MetaFieldValues starts empty.
            var link = new CmsEntityMetaFieldLink
            {
                EntityMetaField = new CmsEntityMetaField
                {
                    MetaFieldName = name,
                    MetaFieldType = TypeInterpreter.GetTypeName(typeof(string)),
                    MetaFieldDescription = "about " + name,
                    IsSystem = true
                },
                DisplayLabel = name + " label",
                EntityTypeParameter = typeParameter,
                MetaFieldValues = ""
            };
            _links.Add(link);
            return link;
        }

        [Fact]
        public void Field_links_are_added_edited_ordered_and_deleted()
        {
            // A unique type name keeps links from other tests and runs out of FindForEntityType,
            // so the exact id lists below hold.
            var type = DatabaseFixture.Unique("Type");
            var first = AddLink(type, DatabaseFixture.Unique("first"));
            var second = AddLink(type, DatabaseFixture.Unique("second"));

            // CmsMetaField.Index and EntityMetaFields.
            Assert.Contains(new BusinessServiceFacade<CmsEntityMetaField, int>().FindAll(), f => f.Id == first.EntityMetaFieldId);
            // Links of a type are listed in the order they were added: first, then second.
            Assert.Equal(new[] { first.Id, second.Id }, _linkService.FindForEntityType(type).Select(l => l.Id));

            // Edit: the link and its field are saved together.
            var edited = _links.FindOne(second.Id);
            edited.DisplayLabel = "changed";
            edited.IsRequired = true;
            edited.EntityMetaField.MetaFieldDescription = "changed too";
            _links.Save(edited);
            // Reloaded so the asserts see the stored values rather than the edited instance. The
            // field name was never touched and must survive the save.
            edited = _links.FindOne(second.Id);
            Assert.Equal("changed", edited.DisplayLabel);
            Assert.True(edited.IsRequired);
            Assert.Equal("changed too", edited.EntityMetaField.MetaFieldDescription);
            Assert.Equal(second.EntityMetaField.MetaFieldName, edited.EntityMetaField.MetaFieldName);

            // MoveUp, then DeleteMetaLink.
            _linkService.MoveUp(second.Id);
            // MoveUp puts second ahead of first.
            Assert.Equal(new[] { second.Id, first.Id }, _linkService.FindForEntityType(type).Select(l => l.Id));
            // Remove takes the entity, read fresh by its id.
            _linkService.Remove(_linkService.FindOne(second.Id));
            Assert.Equal(new[] { first.Id }, _linkService.FindForEntityType(type).Select(l => l.Id));
        }

        [Fact]
        public void Values_of_defined_and_new_properties_are_stored_and_read_back()
        {
            var defined = DatabaseFixture.Unique("siteField");
            // Only the first name gets a link on the "Site" type; the second name is written
            // without any definition.
            AddLink("Site", defined);
            var undefined = DatabaseFixture.Unique("siteProperty");

            // CmsSiteMetaFields.Values (POST): every posted value is written at once.
            var site = new CmsSiteService().FindOne(1);
            site.SetMetaValue(defined, "first", typeof(string), true);
            // The value is written with its type, so GetMetaValue<int> reads back 42 after a
            // reload.
            site.SetMetaValue(undefined, 42, typeof(int), true);

            site = new CmsSiteService().FindOne(1);
            Assert.Equal("first", site.GetMetaValue<string>(defined));
            Assert.Equal(42, site.GetMetaValue<int>(undefined));
            // The defined field also appears among the site's meta field links.
            Assert.Contains(site.EntityMetaInformation.MetaFieldLinks, l => l.EntityMetaField.MetaFieldName == defined);

            // A second post changes the stored value in place.
            site.SetMetaValue(defined, "second", typeof(string), true);
            // Read from a fresh load, so the value changed in storage and not only on the
            // instance.
            Assert.Equal("second", new CmsSiteService().FindOne(1).GetMetaValue<string>(defined));
        }
    }
}
