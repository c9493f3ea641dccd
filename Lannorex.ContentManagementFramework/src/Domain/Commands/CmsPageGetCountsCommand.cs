/*
 * Abstract command for reading page counts, with a fixed name and an empty cache key.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageGetCountsCommand
        : BaseEntityParameterCommand<CmsPageCounts, CmsPageGetCountsCommandParameter>
    {
        public override string CacheKey
        {
            // Parameter values are ignored here, so the key is the same for all instances.
            get { return string.Empty; }
        }

        public override string CommandName
        {
            get { return "CmsPageGetCountsCommand"; }
        }
    }
}
