/*
 * Abstract command for creating media content; it carries no cache key data, only a fixed command
 * name.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsMediaContentCreateCommand
        : BaseEntityParameterCommand<CmsMediaContent, CmsMediaContentCreateCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            // Every instance returns the same empty key, whatever its parameter values.
            get { return string.Empty; }
        }

        public override string CommandName
        {
            get { return "CmsMediaContentCreateCommand"; }
        }

        #endregion
    }
}
