/*
 * Fetches either the parent chain or the child pages of one page, depending on
 * CommandParameter.IsSearchParents, by running cms_sp_PageSelectParentPages or
 * cms_sp_PageSelectChildPages in the current SQL unit of work. Both branches use the same mapper
 * and send the same site, site group, start-page and administration-area inputs.
 * CommandParameter.Id is sent as ChildPageId in the parent search and as ParentPageId in the child
 * search.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsPageSelectFamilyPagesDataCommand : CmsPageSelectFamilyPagesCommand
    {
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // The as cast gives null for a unit of work that is not a SqlUnitOfWork, in which case
            // neither procedure runs.
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // The conditional runs exactly one procedure per call. For example, with
                // IsSearchParents true and Id 7, only the parent procedure runs, with ChildPageId
                // 7. With false, the child procedure runs with ParentPageId 7 and also receives
                // PlusLevel, which the parent search never gets.
                result = 
                    CommandParameter.IsSearchParents 
                        ? SqlUtility<CmsPage, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, 
                            "cms_sp_PageSelectParentPages",
                            new
                                {
                                    SiteId = CommandParameter.SiteId,
                                    SiteGroupId = CommandParameter.SiteGroupId,
                                    ChildPageId = CommandParameter.Id,
                                    IncludeStartPage = CommandParameter.IncludeStartPage,
                                    IsInAdministrationArea = CommandParameter.IsInAdministrationArea,
                                    EntityType = "Page"
                                }, mapper)
                        : SqlUtility<CmsPage, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, 
                            "cms_sp_PageSelectChildPages",
                            new
                                {
                                    SiteId = CommandParameter.SiteId,
                                    SiteGroupId = CommandParameter.SiteGroupId,
                                    ParentPageId = CommandParameter.Id,
                                    IncludeStartPage = CommandParameter.IncludeStartPage,
                                    PlusLevel = CommandParameter.PlusLevel,
                                    IsInAdministrationArea = CommandParameter.IsInAdministrationArea,
                                    EntityType = "Page"       
                                }, mapper);

            }

            // If either branch returns null, or there is no SQL unit of work, an empty queryable
            // is returned instead of null.
            return (result != null) ? result.AsQueryable() : (new List<CmsPage>()).AsQueryable();
        }
    }
}
