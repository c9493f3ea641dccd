/*
 * Abstract page-move command that keeps CmsPageMoveCommand's parameter and cache key and changes
 * only the command name.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageReallocateCommand : CmsPageMoveCommand
    {
        public override string CommandName
        {
            get { return "CmsPageReallocateCommand"; }
        }
    }
}
