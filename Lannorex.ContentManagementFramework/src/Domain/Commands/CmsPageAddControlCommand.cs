/*
 * Abstract command for adding a control to a page; it has a fixed name and an empty cache key.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageAddControlCommand
        : BaseEntityParameterCommand<CmsPageControl, CmsPageAddControlCommandParameter>
    {
        public override string CacheKey
        {
            // No parameter value enters the key, so all instances share it.
            get { return string.Empty; }
        }

        public override string CommandName
        {
            get { return "CmsPageAddControlCommand"; }
        }
    }
}
