/*
 * Holds the inputs of a family-pages select command: a level offset, search flags for parents and
 * the start page, and the site, language and administration-area context, all as plain settable
 * properties.
 */
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
    {
    public class CmsPageSelectFamilyPagesCommandParameter : ISiteAwareEntityObject, ILocalizedEntityObject, IManagedEntityObject, IEntityCommandParameter
        {
        public int? PlusLevel { get; set; }

        public bool IsSearchParents { get; set; }

        public bool IncludeStartPage { get; set; }

        public bool IsInAdministrationArea { get; set; }

        public int Id { get; set; }

        public int? SiteId { get; set; }

        public int? SiteGroupId { get; set; }

        /// <summary>
        /// Read-only and recomputed through GetCategory on each access rather than cached.
        /// </summary>
        public SiteAwareCategory SiteCategory
            {
            get { return this.GetCategory(); }
            }

        public int? SystemLanguageId { get; set; }
        }
    }
