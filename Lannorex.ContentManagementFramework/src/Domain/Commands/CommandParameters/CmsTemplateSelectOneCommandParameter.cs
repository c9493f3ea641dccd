/*
 * Carries a template id and site scope for a single-template select command. TemplateId and Id are
 * separate properties, so setting one does not set the other.
 */
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
    {
    public class CmsTemplateSelectOneCommandParameter : ISiteAwareEntityObject, IEntityCommandParameter
        {
        public int TemplateId { get; set; }

        public int Id { get; set; }

        public int? SiteId { get; set; }

        public int? SiteGroupId { get; set; }

        public SiteAwareCategory SiteCategory
            {
            get { return this.GetCategory(); }
            }
        }
    }
