/*
 * Reads approved page revisions for a site and site group through cms_sp_PageGetApprovedRevisions,
 * using the same container-based flow as the active-revisions command. Dependencies are looked up
 * from the service locator on each call, and the unit of work supplies the connection and
 * transaction.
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
    internal class CmsPageGetApprovedRevisionsDataCommand : CmsEntityGetApprovedRevisionsCommand<CmsPage>     
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // A unit of work of another type casts to null, so no database call is made and the
            // result stays null.
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPageContainer, int>>();

                // The result rows are read into a CmsPageContainer through the container mapper,
                // and its Pages collection becomes the result; EntityType is fixed to Page.
                CmsPageContainer resultContainer = SqlUtility<CmsPageContainer, int>.ExecuteMultiReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageGetApprovedRevisions",
                                    new { SiteId = CommandParameter.SiteId, SiteGroupId = CommandParameter.SiteGroupId, EntityType = "Page" }, mapper);
                if (resultContainer != null)
                {
                    result = resultContainer.Pages;
                }
            }
            // A null result from any earlier step becomes an empty queryable, so callers can
            // enumerate it without a null check.
            return (result != null) ? result.AsQueryable() : (new List<CmsPage>()).AsQueryable();
        }
    }
}
