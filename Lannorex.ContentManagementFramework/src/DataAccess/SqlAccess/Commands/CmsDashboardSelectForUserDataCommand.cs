/*
 * Lists the dashboards of one user within a site and site group through a stored procedure on the
 * current SQL unit of work, with rows mapped by the mapper resolved from the service locator.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System.Collections.Generic;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда вычисления дашбоарда для пользователя 
    /// </summary>
    internal class CmsDashboardSelectForUserDataCommand : CmsDashboardSelectForUserCommand
    {
        public override IQueryable<CmsDashboard> Execute()
        {
            IEnumerable<CmsDashboard> records = null;

            IUnitOfWorkFactory<CmsDashboard> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsDashboard>>();

            SqlUnitOfWork<CmsDashboard> uow = uowf.Get() as SqlUnitOfWork<CmsDashboard>;
            if (uow != null)
            {
                ISqlEntityDataMapper<CmsDashboard, int> mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsDashboard, int>>();

                records = SqlUtility<CmsDashboard, int>.ExecuteReader(uow.Connection, uow.Transaction, "cms_sp_DashboardSelectForUser", new { CommandParameter.UserId, CommandParameter.SiteId, CommandParameter.SiteGroupId }, mapper);
            }

            // Never returns null: when no SQL unit of work is available the result is an empty
            // query, so callers cannot tell that case apart from a user with no dashboards.
            return records != null ? records.AsQueryable() : new List<CmsDashboard>().AsQueryable();
        }
    }
}
