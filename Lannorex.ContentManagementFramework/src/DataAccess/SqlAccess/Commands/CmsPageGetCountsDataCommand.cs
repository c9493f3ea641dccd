/*
 * Reads page counts for a site and site group from cms_sp_PageGetCountsForDifferentStatus and
 * returns them as one CmsPageCounts object. The command's Id is passed under the name
 * ParentPageId. The unit-of-work factory and the mapper are resolved for CmsPageCounts through the
 * service locator, and SqlUtility runs the procedure on the unit of work's connection and
 * transaction.
 */
using System.Linq;

using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда получения списка страниц по закладкам
    /// </summary>
    public class CmsPageGetCountsDataCommand :
        CmsPageGetCountsCommand
    {
        /// <summary>
        /// Выполнение команды.
        /// </summary>
        public override CmsPageCounts ExecuteOne()
        {
            CmsPageCounts entity = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPageCounts>>();
            // A null cast result skips the query, and the method then returns null.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPageCounts>;

            if (unitOfWork != null)
            {
                // Получение данных на уровне базы данных.
                var entityMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPageCounts, int>>();
                // The procedure is run through ExecuteReader, but only one counts object is
                // expected, as the FirstOrDefault step below shows.
                var serviceResult = SqlUtility<CmsPageCounts, int>.ExecuteReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageGetCountsForDifferentStatus",
                    new
                        {
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            ContentType = "Page",
                            ParentPageId = CommandParameter.Id
                        },
                    entityMapper);
                // FirstOrDefault keeps the first mapped row; a null result or zero rows gives
                // null.
                entity = serviceResult != null ? serviceResult.FirstOrDefault() : null;
            }

            // Null covers both a missing SQL unit of work and an empty result.
            return entity;
        }
    }
}
