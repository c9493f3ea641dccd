/*
 * Reads the domains bound to one site by its SiteId through a stored procedure on the current SQL
 * unit of work, with the row mapper taken from the service locator.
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
    /// Команда получения доменов для сайта 
    /// </summary>
    internal class CmsDomainGetBySiteIdDataCommand : CmsDomainGetBySiteIdCommand
    {
        public override IQueryable<CmsDomain> Execute()
        {
            IEnumerable<CmsDomain> records = null;

            IUnitOfWorkFactory<CmsDomain> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsDomain>>();

            SqlUnitOfWork<CmsDomain> uow = uowf.Get() as SqlUnitOfWork<CmsDomain>;
            if (uow != null)
            {
                ISqlEntityDataMapper<CmsDomain, int> mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsDomain, int>>();

                records = SqlUtility<CmsDomain, int>.ExecuteReader(uow.Connection, uow.Transaction, "cms_sp_DomainGetBySiteId", new { CommandParameter.SiteId }, mapper);
            }

            // An empty query replaces null when the unit of work is not a SqlUnitOfWork.
            // AsQueryable over the reader's sequence keeps it in memory, so later LINQ operators
            // run in the process, not in SQL.
            return records != null ? records.AsQueryable() : new List<CmsDomain>().AsQueryable();
        }
    }
}
