/*
 * Loads the active revisions of pages for one site and site group by running the stored procedure
 * cms_sp_PageGetActiveRevisions in the current SQL unit of work, and returns them as a queryable.
 * The unit-of-work factory and the container mapper are resolved from the service locator on every
 * call. The command keeps no state of its own apart from the inherited CommandParameter.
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
    internal class CmsPageGetActiveRevisionsDataCommand : CmsEntityGetActiveRevisionsCommand<CmsPage>     
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // The as cast gives null when the factory returns a unit of work that is not a
            // SqlUnitOfWork, and the query is then skipped.
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPageContainer, int>>();

                // The mapper is for CmsPageContainer, not CmsPage, so the reader fills one
                // container and only its Pages are returned; EntityType is always the literal
                // Page.
                CmsPageContainer resultContainer = SqlUtility<CmsPageContainer, int>.ExecuteMultiReader(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageGetActiveRevisions",
                                    new { SiteId = CommandParameter.SiteId, SiteGroupId = CommandParameter.SiteGroupId, EntityType = "Page" }, mapper);
                if (resultContainer != null)
                {
                    result = resultContainer.Pages;
                }
            }
            // Callers never get null: an empty queryable is returned when there is no SQL unit of
            // work, the container is null or Pages is null.
            return (result != null) ? result.AsQueryable() : (new List<CmsPage>()).AsQueryable();
        }
    }
}
