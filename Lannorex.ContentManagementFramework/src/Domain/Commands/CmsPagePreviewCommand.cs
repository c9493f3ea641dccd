/*
 * Abstract command for previewing a page in a site group and site, keyed by the page id and both
 * scope ids.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPagePreviewCommand
        : BaseEntityParameterCommand<CmsPage, CmsPagePreviewCommandParameter>
    {
        public override string CacheKey
        {
            get
            {
                // The page id comes first, and unset scope ids print as their type's default.
                return string.Format("PageId_{0};SiteGroup_{1};Site_{2}", CommandParameter.Id, CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault());
            }
        }

        public override string CommandName
        {
            get { return "CmsPagePreviewCommand"; }
        }
    }
}
