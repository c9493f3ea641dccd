/*
 * Concrete command for moving page controls to other template regions, with a fixed name and an
 * empty cache key.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public class CmsPageControlsChangeTemplateRegionsCommand
        : BaseEntityParameterCommand<CmsPageControl, CmsPageControlsChangeTemplateRegionsCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // The key is empty for every instance, since no parameter value is used.
            get { return string.Empty; }
        }

        public override string CommandName
        {
            get { return "CmsPageControlsChangeTemplateRegionsCommand"; }
        }

        #endregion

    }
}
