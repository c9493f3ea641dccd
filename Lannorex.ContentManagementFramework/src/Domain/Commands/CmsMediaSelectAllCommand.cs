/*
 * Abstract command for selecting all media, keyed by site group, site, MIME type and whether
 * subfolders are included.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsMediaSelectAllCommand
        : BaseEntityParameterCommand<CmsMedia, CmsMediaSelectCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // The ids are formatted directly rather than through GetValueOrDefault; a null value
            // leaves its segment empty, e.g. SiteGroup_;Site_5.
            get { return string.Format("SiteGroup_{0};Site_{1};MimeType_{2};WithSubFolders_{3}", CommandParameter.SiteGroupId, CommandParameter.SiteId, CommandParameter.MimeType, CommandParameter.WithSubfolders); }
        }

        public override string CommandName
        {
            get { return "CmsMediaSelectAllCommand"; }
        }

        #endregion
    }
}
