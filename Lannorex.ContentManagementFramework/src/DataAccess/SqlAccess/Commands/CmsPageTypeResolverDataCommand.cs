/*
 * Runs cms_sp_PageGetRoutes for one site, site group and system language and returns the mapped
 * pages as a queryable.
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
    internal class CmsPageTypeResolverDataCommand : CmsPageTypeResolverCommand
    {
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> result = null;

            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // The type is sent under the name PageType, not EntityType as in the other page
                // commands, with the fixed value Page; each row is mapped to a CmsPage.
                result = SqlUtility<CmsPage, int>.ExecuteReader(
                    unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageGetRoutes",
                    new { SiteId = CommandParameter.SiteId, SiteGroupId = CommandParameter.SiteGroupId, SystemLanguageId = CommandParameter.SystemLanguageId, PageType = "Page" }, mapper);
            }

            // When there is no SQL unit of work or the reader returns null, an empty queryable is
            // returned.
            return (result != null) ? result.AsQueryable() : (new List<CmsPage>()).AsQueryable();
        }
    }
}
