/*
 * Abstract command for moving a page control, keyed only by the control's id.
 */
#region

using System;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageControlMoveCommand
        : BaseEntityParameterCommand<CmsPageControl, CmsPageControlMoveCommandParameter>
    {
        public override string CacheKey
        {
            get {
                // The format string holds just the id, so the key is the bare id text with no
                // prefix, e.g. "42" for control 42.
                return String.Format("{0}", CommandParameter.PageControlId);
            }
        }

        public override string CommandName
        {
            get { return "CmsPageControlMoveCommand"; }
        }
    }
}
