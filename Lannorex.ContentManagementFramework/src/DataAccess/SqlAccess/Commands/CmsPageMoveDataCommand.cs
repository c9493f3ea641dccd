/*
 * Runs cms_sp_PageMove for a page id and a target page id taken from the command parameter,
 * changing data without returning any page. The unit-of-work factory and CmsPage mapper are
 * resolved through the service locator, and the call runs on the unit of work's connection and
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
    /// Команда перемещения страницы
    /// </summary>
    internal class CmsPageMoveDataCommand : CmsPageMoveCommand
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override IQueryable<CmsPage> Execute()
        {
            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // If the factory does not give a SQL unit of work, the move is skipped with no error;
            // the caller gets null either way.
            SqlUnitOfWork<CmsPage> unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                // The mapper is passed to ExecuteNonQuery along with PageId and MoveToPageId, and
                // the call's result is not kept.
                var entityMoveMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // Перемещение страницы
                SqlUtility<CmsPage, int>.ExecuteNonQuery(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageMove",
                    new
                        {
                            CommandParameter.PageId,
                            CommandParameter.MoveToPageId
                        },
                    entityMoveMapper);
            }

            // Always null, so callers must not enumerate the result of this command.
            return null;
        }
    }
}
