/*
 * Carries a login name, id and site scope for a user information command. The site category is not
 * stored; GetCategory derives it on each read.
 */
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
    {
    public class CmsUserGetInformationCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject
        {
        public int Id { get; set; }
        public string LoginName { get; set; }
        public int? SiteGroupId { get; set; }
        public int? SiteId { get; set; }

        public SiteAwareCategory SiteCategory
            {
            get { return this.GetCategory(); }
            }
        }
    }
