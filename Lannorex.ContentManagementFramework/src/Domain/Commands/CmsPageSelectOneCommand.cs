/*
 * Abstract command for selecting one page; it reuses CmsPageSelectAllCommandParameter and keys by
 * six of its fields.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageSelectOneCommand
        : BaseEntityParameterCommand<CmsPage, CmsPageSelectAllCommandParameter>
    {
        public override string CacheKey
        {
            get
            {
                // Nullable ids fall back to their type's default, while Id and PageKey are printed
                // as is, so a null PageKey leaves the final PageKey_ segment empty.
                return string.Format("PageId_{0};PublicPageId_{1};SiteGroup_{2};Site_{3};SystemLanguage_{4};PageKey_{5}", CommandParameter.Id, CommandParameter.PublicPageId.GetValueOrDefault(), CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.SystemLanguageId.GetValueOrDefault(), CommandParameter.PageKey);
            }
        }

        public override string CommandName
        {
            get { return "CmsPageSelectOneCommand"; }
        }
    }
}
