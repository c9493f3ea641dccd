/*
 * Abstract command for reading all controls of a page, keyed by the page id alone.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageControlsGetByPageIdCommand
        : BaseEntityParameterCommand<CmsPageControl, CmsPageControlsGetByPageIdCommandParameter>
    {
        public override string CacheKey
        {
            // Only PageId enters the key, so for page 7 the key is PageId_7 whatever else the
            // parameter holds.
            get { return string.Format("PageId_{0}", CommandParameter.PageId); }
        }

        public override string CommandName
        {
            get { return "CmsPageControlsGetByPageIdCommand"; }
        }
    }
}
