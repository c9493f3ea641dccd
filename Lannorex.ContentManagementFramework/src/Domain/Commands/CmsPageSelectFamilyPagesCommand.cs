/*
 * Abstract command for selecting pages related to a start page, keyed by admin-area flag, site
 * group, site, language, start page id, the IsSearchParents flag, start-page inclusion and a level
 * limit.
 */
#region

using System;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    public abstract class CmsPageSelectFamilyPagesCommand : BaseEntityParameterCommand<CmsPage, CmsPageSelectFamilyPagesCommandParameter>
    {
        public override string CacheKey
        {
            get
            {
                // PlusLevel is written under the label MaxLevel and IncludeStartPage under
                // WithStartPage; an unset PlusLevel prints as its type's default, the same as that
                // value set explicitly.
                return String.Format("IsInAdministration_{0};SiteGroup_{1};Site_{2};SystemLanguage_{3};PageId_{4};IsSearchParents_{5};WithStartPage_{6};MaxLevel_{7}",
                                    CommandParameter.IsInAdministrationArea, CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(),
                                    CommandParameter.SystemLanguageId.GetValueOrDefault(), CommandParameter.Id, CommandParameter.IsSearchParents, CommandParameter.IncludeStartPage, CommandParameter.PlusLevel.GetValueOrDefault());
            }
        }

        public override string CommandName
        {
            get { return "CmsPageSelectFamilyPagesCommand"; }
        }
    }
}
