/*
 * Finds the site for a hostname by running cms_sp_SiteSelectForHostname on the current SQL unit of
 * work. Only the first row mapped by the locator's CmsSite mapper is kept.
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
    // Код будет выполняться в UnitOfWork, если туда была добавлена данная команда.
    internal class CmsSiteSelectForHostnameDataCommand : CmsSiteSelectForHostnameCommand
    {
        public override CmsSite ExecuteOne()
        {
            IEnumerable<CmsSite> list = null;

            // A failed cast leaves list null, which ends in a null result rather than an exception
            // here.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsSite>>().Get(false) as SqlUnitOfWork<CmsSite>;
            if (sqlUnitOfWork != null)
            {
                // The procedure is read as a row set, so several sites could come back for one
                // hostname. Only the first, in the order returned, is used.
                list = SqlUtility<CmsSite, int>.ExecuteReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_SiteSelectForHostname",
                    new
                    {
                        CommandParameter.Hostname
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsSite, int>>());
            }

            // Null when no SQL unit of work was available or the read returned no rows.
            return list != null ? list.FirstOrDefault() : null;
        }
    }
}
