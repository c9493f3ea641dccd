/*
 * Concrete command for selecting every page with a given page key, keyed by that key alone.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public class CmsPageSelectAllByPageKeyCommand
        : BaseEntityParameterCommand<CmsPage, CmsPageSelectAllByPageKeyCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // A null PageKey yields PageKey_ with nothing after it, since string.Format renders
            // null as empty.
            get { return string.Format("PageKey_{0}", CommandParameter.PageKey); }
        }

        public override string CommandName
        {
            get { return "CmsPageSelectAllByPageKeyCommand"; }
        }

        #endregion
    }
}
