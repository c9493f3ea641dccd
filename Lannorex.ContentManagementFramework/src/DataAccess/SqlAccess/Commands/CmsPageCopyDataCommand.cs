/*
 * Copies a page in the database through cms_sp_PageCopy and returns the first page the procedure's
 * result maps to. Beside the source page id, creator and creation date, the call passes several
 * content-type values: the literals "Page", "Content" and "PageControl" and
 * CmsContentType.PageContentSystemContentType. The service locator supplies the unit-of-work
 * factory and the CmsPage mapper, and SqlUtility runs the procedure on the unit of work's
 * connection and transaction.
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
    /// Команда копирования страницы
    /// </summary>
    internal class CmsPageCopyDataCommand : CmsPageCopyCommand
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override CmsPage ExecuteOne()
        {
            CmsPage entity = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // A unit of work that is not SQL-based yields null here, in which case nothing is
            // copied and null is returned.
            SqlUnitOfWork<CmsPage> unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                var entityCopyMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // Копирование страницы
                var serviceResult = SqlUtility<CmsPage, int>.ExecuteReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageCopy",
                    new
                        {
                            CommandParameter.PageId,
                            CommandParameter.CreatedBy,
                            CommandParameter.DateCreated,
                            ContentType = "Page",
                            ContentContentType = "Content",
                            CmsContentType.PageContentSystemContentType,
                            PageControlContentType = "PageControl"
                        },
                    entityCopyMapper);

                // Only the first mapped row is kept; if the procedure yields two rows the second
                // is dropped, and zero rows or a null result leaves entity null.
                entity = serviceResult != null
                             ? serviceResult.FirstOrDefault()
                             : null;
            }

            // Null means either that no SQL unit of work was available or that the procedure gave
            // no page; callers cannot tell these apart.
            return entity;
        }
    }
}
