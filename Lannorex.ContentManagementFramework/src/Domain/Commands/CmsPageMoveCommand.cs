/*
 * Abstract command for moving a page, keyed by the page id and the target page id;
 * CmsPageReallocateCommand inherits this key.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageMoveCommand
        : BaseEntityParameterCommand<CmsPage, CmsPageMoveCommandParameter>
    {
        public override string CacheKey
        {
            get {
                // For page 5 moved to page 9 the key is PageId_5;MoveToPageId_9.
                return string.Format("PageId_{0};MoveToPageId_{1}", CommandParameter.PageId, CommandParameter.MoveToPageId);
            }
        }

        public override string CommandName
        {
            get { return "CmsPageMoveCommand"; }
        }
    }
}
