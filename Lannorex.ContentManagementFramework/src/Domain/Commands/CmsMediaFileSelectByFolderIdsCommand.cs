/*
 * Abstract command for selecting media files by folder ids, keyed by the parameter's Ids value.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsMediaFileSelectByFolderIdsCommand
        : BaseEntityParameterCommand<CmsMediaFile, CmsMediaFileSelectByFolderIdsCommandParameter>
    {
        public override string CacheKey
        {
            // Ids is rendered through its own ToString, and the key keeps a trailing semicolon
            // after it.
            get { return string.Format("MediaIds_{0};", CommandParameter.Ids); }
        }

        public override string CommandName
        {
            get { return "CmsMediaSelectByIdsCommand"; }
        }
    }
}
