/*
 * Reads the page list for a site, site group and system language through cms_sp_PageSelectAll and
 * returns it as a queryable. All filtering is left to the stored procedure through its parameters;
 * the command adds none of its own.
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
    internal class CmsPageSelectAllDataCommand : CmsPageSelectAllCommand
    {
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // A unit of work that is not SQL-backed casts to null, and the procedure is then never
            // called.
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // PageLevel and IsInAdministrationArea are passed through unchanged for the
                // procedure to apply, and EntityType is fixed to Page as in the other page select
                // commands.
                result = SqlUtility<CmsPage, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageSelectAll",
                            new
                                {
                                    SiteId = CommandParameter.SiteId, 
                                    SiteGroupId = CommandParameter.SiteGroupId, 
                                    SystemLanguageId = CommandParameter.SystemLanguageId, 
                                    PageLevel = CommandParameter.PageLevel,
                                    EntityType = "Page",
                                    IsInAdministrationArea = CommandParameter.IsInAdministrationArea
                                }, mapper);
            }

            // A null result becomes an empty queryable, so the caller always gets something it can
            // enumerate.
            return (result != null) ? result.AsQueryable() : (new List<CmsPage>()).AsQueryable();
        }
    }
}
