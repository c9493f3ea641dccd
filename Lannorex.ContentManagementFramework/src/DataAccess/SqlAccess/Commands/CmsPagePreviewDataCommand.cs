/*
 * Loads one page for preview by running cms_sp_PagePreview with the site, site group, page id and
 * the fixed content types "Page" and "PageControl". It takes the same steps as the front-end
 * command but looks the page up by Id instead of by URL, and ExecuteMultiReader returns the
 * CmsPage directly.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда поиска сущности для предпросмотра.
    /// </summary>
    internal class CmsPagePreviewDataCommand :
        CmsPagePreviewCommand
    {
        /// <summary>
        /// Метод выполнения команды.
        /// </summary>
        public override CmsPage ExecuteOne()
        {
            CmsPage entity = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // Opened without a transaction; a unit of work that is not SQL-based gives null and
            // skips the lookup.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                // Получение страницы на уровне базы данных.
                var entityMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();
                // No FirstOrDefault step is needed because ExecuteMultiReader is typed here to
                // return a single CmsPage.
                entity = SqlUtility<CmsPage, int>.ExecuteMultiReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PagePreview",
                    new
                        {
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            CommandParameter.Id,
                            ContentType = "Page",
                            PageControlContentType = "PageControl"
                        },
                    entityMapper);
            }

            // Null when the unit of work was not SQL-based; otherwise the value from
            // ExecuteMultiReader as it is.
            return entity;
        }
    }
}
