/*
 * Returns the sites that cms_sp_SiteSelectForUser yields for one user, running in the current SQL
 * unit of work with CmsSite-specific factory and mapper instances from the service locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsSiteSelectForUserDataCommand : CmsSiteSelectForUserCommand        
    {
        public override IQueryable<CmsSite> Execute()
        {
            IEnumerable<CmsSite> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsSite>>();
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsSite>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsSite, int>>();

                // Besides UserId, the procedure always receives the fixed Action text
                // Administration access; the caller cannot choose another action.
                result = SqlUtility<CmsSite, int>.ExecuteReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_SiteSelectForUser",
                                                new { UserId = CommandParameter.UserId, Action = "Administration access" }, mapper);
            }

            // When there is no SQL unit of work or no result, an empty queryable is returned
            // instead of null.
            return (result != null) ? result.AsQueryable() : (new List<CmsSite>()).AsQueryable();
        }
    }
}
