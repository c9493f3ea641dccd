/*
 * Concrete command for finding media content by keywords, keyed by query, media id, admin-area
 * flag, site group and site.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public class CmsMediaContentFindByKeywordsCommand : BaseEntityParameterCommand<CmsMediaContent, CmsMediaContentFindByKeywordsCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // The key begins with the same CmsEntitySearchCommand_ prefix as the entity search
            // command, followed by the query and then the media id rather than a type name.
            get { return string.Format("CmsEntitySearchCommand_{0}_{1}_{2}_{3}_{4}", CommandParameter.SearchQuery, CommandParameter.MediaId, CommandParameter.IsInAdministrationArea, CommandParameter.SiteGroupId, CommandParameter.SiteId); }
        }

        public override string CommandName
        {
            get { return "CmsMediaContentFindByKeywordsCommand"; }
        }

        #endregion
    }
}
