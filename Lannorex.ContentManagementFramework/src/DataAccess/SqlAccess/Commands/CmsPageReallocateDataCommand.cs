/*
 * Runs cms_sp_PageReallocate for a page id and a target page id from the command parameter. It
 * takes the same steps and arguments as the move command and differs only in the procedure name,
 * so the two behave differently only in the database.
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
    /// Команда перераспределения страницы
    /// </summary>
    internal class CmsPageReallocateDataCommand : CmsPageReallocateCommand
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override IQueryable<CmsPage> Execute()
        {
            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // When the factory returns no SQL unit of work, the cast gives null and the procedure
            // is not run.
            SqlUnitOfWork<CmsPage> unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                // Resolved only to be handed to ExecuteNonQuery, whose result is not kept.
                var entityMoveMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // Перераспределения страницы
                SqlUtility<CmsPage, int>.ExecuteNonQuery(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageReallocate",
                    new
                        {
                            CommandParameter.PageId,
                            CommandParameter.MoveToPageId
                        },
                    entityMoveMapper);
            }

            // Callers get null whether or not the reallocation ran, so success cannot be read from
            // the return value.
            return null;
        }
    }
}
