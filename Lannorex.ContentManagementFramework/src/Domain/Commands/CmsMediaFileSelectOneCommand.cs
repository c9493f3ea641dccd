/*
 * Abstract command for selecting one media file by id, scoped by site group and site.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsMediaFileSelectOneCommand
        : BaseEntityParameterCommand<CmsMediaFile, CmsMediaFileSelectOneCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            get {
                // Unset site group and site ids fall back to their type's default while Id is
                // printed as is; the SiteGroup_;Site_ prefix matches the revision commands' keys.
                return string.Format("SiteGroup_{0};Site_{1};MediaFileId_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.Id);
            }
        }

        public override string CommandName
        {
            get { return "CmsMediaFileSelectOneCommand"; }
        }

        #endregion
    }
}
