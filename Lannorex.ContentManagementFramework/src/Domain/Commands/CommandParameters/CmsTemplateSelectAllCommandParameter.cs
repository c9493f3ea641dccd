/*
 * Passes only an entity id and site scope to a select-all template command. It implements neither
 * the localization nor the managed interface, so it has no language field.
 */
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
    {
    public class CmsTemplateSelectAllCommandParameter : ISiteAwareEntityObject, IEntityCommandParameter
        {
        public int Id { get; set; }

        public int? SiteId { get; set; }

        public int? SiteGroupId { get; set; }

        public SiteAwareCategory SiteCategory
            {
            get { return this.GetCategory(); }
            }
        }
    }
