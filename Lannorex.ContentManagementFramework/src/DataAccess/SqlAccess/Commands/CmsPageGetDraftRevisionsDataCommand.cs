/*
 * Lists draft revisions of pages for a site and site group by running cms_sp_PageGetDraftRevisions
 * with the content type "Page". The unit-of-work factory comes from the service locator, but the
 * mapper is created directly, and SqlUtility maps the rows into pages that are returned as
 * IQueryable.
 */
using System.Collections.Generic;
using System.Linq;

using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда получения черновых ревизий CmsPage
    /// </summary>
    public class CmsPageGetDraftRevisionsDataCommand :
        CmsEntityGetDraftRevisionsCommand<CmsPage>
    {
        /// <summary>
        /// Выполнение команды.
        /// </summary>
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> entities = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // A unit of work that is not SQL-based makes the cast return null, so no query runs
            // and an empty result follows.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                // Unlike the other commands here, the mapper is built with new CmsPageDataMapper()
                // instead of being resolved from the locator, so a different mapper registered for
                // CmsPage has no effect on this command.
                var dmapper = new CmsPageDataMapper();
                
                // Получение данных на уровне базы данных.
                entities = SqlUtility<CmsPage, int>.ExecuteReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageGetDraftRevisions",
                    new
                        {
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            ContentType = "Page"
                        },
                    dmapper);
            }

            // A null query result and a skipped query both become an empty queryable.
            return entities != null ? entities.AsQueryable() : new List<CmsPage>().AsQueryable();
        }
    }
}
