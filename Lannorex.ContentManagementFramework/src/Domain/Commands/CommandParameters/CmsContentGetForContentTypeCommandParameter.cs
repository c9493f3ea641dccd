/*
 * Holds the input for a content query tied to a content type, with optional site and site-group
 * scoping. Every member is hidden from COM, and the site category is worked out when read instead
 * of being stored.
 */
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    [ComVisible(false)]
    public class CmsContentGetForContentTypeCommandParameter : ISiteAwareEntityObject, IEntityCommandParameter
    {
        [ComVisible(false)]
        public int TotalOnTheView { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public int CurrentView { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public int Id { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public int? SiteId { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public int? SiteGroupId { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public SiteAwareCategory SiteCategory
        {
            [ComVisible(false)]
            get
            {
                // Calls the GetCategory extension on every read. There is no backing field or
                // setter, so the category cannot be assigned directly.
                return this.GetCategory();
            }
        }
    }
}
