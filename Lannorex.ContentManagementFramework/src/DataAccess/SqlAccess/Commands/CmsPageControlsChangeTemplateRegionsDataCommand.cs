/*
 * Runs the stored procedure cms_sp_PageControlChangeTemplateRegions for a pair of page ids,
 * previous and latest, taken from the command parameter. A unit-of-work factory and a
 * CmsPageControl mapper are resolved through the service locator, and SqlUtility runs the
 * procedure on that unit of work's connection and transaction.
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
    /// Команда смены регионов контролов страниц
    /// </summary>
    internal class CmsPageControlsChangeTemplateRegionsDataCommand :
        CmsPageControlsChangeTemplateRegionsCommand
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override IQueryable<CmsPageControl> Execute()
        {
            var unitOfWorkFactory =
                DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPageControl>>();
            // The as cast yields null when the factory gives a unit of work that is not a
            // SqlUnitOfWork, and then no database call is made at all.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPageControl>;

            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.
                    GetInstance<ISqlEntityDataMapper<CmsPageControl, int>>();

                // The result of ExecuteNonQuery is discarded; the mapper is handed over together
                // with the two page ids.
                SqlUtility<CmsPageControl, int>.ExecuteNonQuery(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageControlChangeTemplateRegions",
                    new
                        {
                            CommandParameter.PreviousPageId,
                            CommandParameter.LatestPageId
                        },
                    mapper);
            }

            // Callers receive null, not an empty sequence, whether or not the procedure ran, so
            // they must not enumerate the result.
            return null;
        }
    }
}
