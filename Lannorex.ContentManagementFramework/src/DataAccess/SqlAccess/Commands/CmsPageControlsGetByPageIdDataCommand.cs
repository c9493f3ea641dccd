/*
 * Loads the page controls of one page by running cms_sp_PageControlsSelectByPageId with the page
 * id, the administration-area flag and the fixed content type "PageControl". A SQL unit of work
 * and a CmsPageControl mapper are resolved through the service locator, and SqlUtility reads and
 * maps the rows on that unit of work's connection and transaction.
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
    /// <summary>
    /// Получение контролов страницы
    /// </summary>
    internal class CmsPageControlsGetByPageIdDataCommand :
        CmsPageControlsGetByPageIdCommand
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override IQueryable<CmsPageControl> Execute()
        {
            IEnumerable<CmsPageControl> entities = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory =
                DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPageControl>>();
            // Requested without a transaction; a unit of work that is not SQL-based makes the cast
            // give null and skips the query.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPageControl>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.
                    GetInstance<ISqlEntityDataMapper<CmsPageControl, int>>();

                // ContentType is a literal rather than a command value, so every call asks for the
                // "PageControl" content type.
                entities = SqlUtility<CmsPageControl, int>.ExecuteReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageControlsSelectByPageId",
                    new
                        {
                            CommandParameter.PageId,
                            CommandParameter.IsInAdministrationArea,
                            ContentType = "PageControl"
                        },
                    mapper);
            }

            // Never returns null: when the query was skipped or returned null, an empty list is
            // wrapped instead, so callers can enumerate without a check.
            return entities != null ? entities.AsQueryable() : new List<CmsPageControl>().AsQueryable();
        }
    }
}
