/*
 * Carries the input for selecting dashboard entries for a single user, named by UserId, with
 * optional site or site-group scoping. Every member is hidden from COM.
 */
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    [ComVisible(false)]
    public class CmsDashboardSelectForUserCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject
    {
        [ComVisible(false)]
        public int UserId { [ComVisible(false)] get; [ComVisible(false)] set; }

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
                // Calls the GetCategory extension each time it is read, so the category is not
                // stored and cannot be set.
                return this.GetCategory();
            }
        }
    }
}
