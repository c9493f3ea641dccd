/*
 * Searches media content by passing SiteId, SiteGroupId, SearchQuery and MediaId to
 * cms_sp_MediaContentFindByKeywords. The query runs on the connection and transaction of the
 * current SQL unit of work. Rows are mapped by the ISqlEntityDataMapper for CmsMediaContent that
 * the service locator supplies, and the result is returned as a queryable.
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
    internal class CmsMediaContentFindByKeywordsDataCommand : CmsMediaContentFindByKeywordsCommand
    {
        public override IQueryable<CmsMediaContent> Execute()
        {
            IEnumerable<CmsMediaContent> list = null;

            // The cast yields null when the factory's unit of work is not a SqlUnitOfWork, which
            // skips the search entirely.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsMediaContent>>().Get(false) as SqlUnitOfWork<CmsMediaContent>;
            if (sqlUnitOfWork != null)
            {
                // The mapper is resolved from the locator on each call rather than constructed
                // here, so the mapping depends on the container registration for CmsMediaContent.
                list = SqlUtility<CmsMediaContent, int>.ExecuteReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_MediaContentFindByKeywords",
                    new
                    {
                        CommandParameter.SiteId,
                        CommandParameter.SiteGroupId,
                        CommandParameter.SearchQuery,
                        CommandParameter.MediaId
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsMediaContent, int>>());
            }
            // Returns an empty queryable instead of null when no SQL unit of work was found.
            return list != null ? list.AsQueryable() : (new List<CmsMediaContent>()).AsQueryable();
        }
    }
}
