/*
 * Carries the site and language context for a page type resolver command. Unlike the page select
 * parameters, it does not implement IManagedEntityObject and has no administration-area flag.
 */
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
    {
    public class CmsPageTypeResolverCommandParameter : ISiteAwareEntityObject, ILocalizedEntityObject, IEntityCommandParameter
        {
        public int Id { get; set; }

        public int? SiteId { get; set; }

        public int? SiteGroupId { get; set; }

        public SiteAwareCategory SiteCategory
            {
            get { return this.GetCategory(); }
            }

        public int? SystemLanguageId { get; set; }
        }
    }
