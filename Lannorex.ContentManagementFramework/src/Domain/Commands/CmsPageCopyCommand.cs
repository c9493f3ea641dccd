/*
 * Abstract command for copying a page, with a fixed name and an empty cache key.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageCopyCommand
        : BaseEntityParameterCommand<CmsPage, CmsPageCopyCommandParameter>
    {

        public override string CacheKey
        {
            // No parameter value enters the key, so every copy request yields the same key.
            get { return string.Empty; }
        }

        public override string CommandName
        {
            get { return "CmsPageCopyCommand"; }
        }
    }
}
