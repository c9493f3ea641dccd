/*
 * Abstract command for selecting all modules of a site group and site, keyed by those two ids.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsModuleSelectAllCommand
        : BaseEntityParameterCommand<CmsModule, CmsModuleSelectAllCommandParameter>
    {
        public override string CacheKey
        {
            get
            {
                // Missing ids become their type's default, so a null SiteId and a SiteId set to
                // that default give the same key.
                return string.Format("SiteGroup_{0};Site_{1}", CommandParameter.SiteGroupId.GetValueOrDefault(),
                                     CommandParameter.SiteId.GetValueOrDefault());
            }
        }

        public override string CommandName
        {
            get { return "CmsModuleSelectAllCommand"; }
        }
    }
}
