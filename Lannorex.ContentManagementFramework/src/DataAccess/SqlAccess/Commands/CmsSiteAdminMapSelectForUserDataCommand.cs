/*
 * Lists the site administration mappings for one user by calling cms_sp_SiteAdminMapSelectForUser
 * with UserId as its only parameter. The factory, unit of work and mapper are all requested for
 * CmsSiteAdminMap, separately from the page registrations.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsSiteAdminMapSelectForUserDataCommand : CmsSiteAdminMapSelectForUserCommand        
    {
        public override IQueryable<CmsSiteAdminMap> Execute()
        {
            IEnumerable<CmsSiteAdminMap> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsSiteAdminMap>>();
            // A unit of work that is not a SqlUnitOfWork<CmsSiteAdminMap> casts to null, and no
            // query runs.
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsSiteAdminMap>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsSiteAdminMap, int>>();

                result = SqlUtility<CmsSiteAdminMap, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_SiteAdminMapSelectForUser",
                                                new { UserId = CommandParameter.UserId }, mapper);
            }

            // A null result becomes an empty queryable of CmsSiteAdminMap, so callers never
            // receive null.
            return (result != null) ? result.AsQueryable() : (new List<CmsSiteAdminMap>()).AsQueryable();
        }
    }
}
