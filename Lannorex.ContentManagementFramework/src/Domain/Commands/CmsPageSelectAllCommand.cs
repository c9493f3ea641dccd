/*
 * Abstract command for selecting all pages of a site group, site and system language, optionally
 * limited to one page level.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageSelectAllCommand
        : BaseEntityParameterCommand<CmsPage, CmsPageSelectAllCommandParameter>
    {
        public override string CacheKey
        {
            get
            {
                // An unset PageLevel prints as All rather than a default value, so a missing level
                // and a level equal to the default stay distinct: level 2 gives Level_2, none
                // gives Level_All.
                return string.Format("SiteGroup_{0};Site_{1};SystemLanguage_{2};Level_{3}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.SystemLanguageId.GetValueOrDefault(),
                                     CommandParameter.PageLevel.HasValue ? CommandParameter.PageLevel.ToString() : "All");
            }
        }

        public override string CommandName
        {
            get { return "CmsPageSelectAllCommand"; }
        }
    }
}
