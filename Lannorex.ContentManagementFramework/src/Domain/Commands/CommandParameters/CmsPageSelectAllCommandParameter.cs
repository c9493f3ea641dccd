/*
 * Carries the inputs of a select-all page command as plain settable properties: page level, public
 * page id, page key, administration-area flag, and site and language context, with no logic of its
 * own.
 */
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
    {
    public class CmsPageSelectAllCommandParameter : ISiteAwareEntityObject, ILocalizedEntityObject, IManagedEntityObject, IEntityCommandParameter
        {
        public int? PageLevel { get; set; }

        public bool IsInAdministrationArea { get; set; }

        public int? PublicPageId { get; set; }

        public int Id { get; set; }

        public int? SiteId { get; set; }

        public int? SiteGroupId { get; set; }

        /// <summary>
        /// Not stored; GetCategory recomputes it from this object on every read.
        /// </summary>
        public SiteAwareCategory SiteCategory
            {
            get { return this.GetCategory(); }
            }

        public int? SystemLanguageId { get; set; }

        public string PageKey { get; set; }
        }
    }
