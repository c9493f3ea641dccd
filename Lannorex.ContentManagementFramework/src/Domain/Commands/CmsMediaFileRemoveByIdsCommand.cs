/*
 * Abstract command for removing media files by a set of ids, with an empty cache key and a fixed
 * command name.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsMediaFileRemoveByIdsCommand
        : BaseEntityParameterCommand<CmsMediaFile, CmsMediaFileRemoveByIdsCommandParameter>
    {
        public override string CacheKey
        {
            // The key holds no ids, so it is identical for every call.
            get { return string.Empty; }
        }

        public override string CommandName
        {
            get { return "CmsMediaRemoveByIdsCommand"; }
        }
    }
}
