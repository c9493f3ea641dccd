/*
 * Fetches the page to display on the site for a given URL, scoped by site, site group and system
 * language, by running cms_sp_PageGetFrontEndPage. The CmsPage mapper and unit-of-work factory
 * come from the service locator, and SqlUtility.ExecuteMultiReader returns one CmsPage directly
 * rather than a sequence.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда получения сущности для отображения на сайте согласно её url.
    /// </summary>
    internal class CmsPageFrontEndDataCommand :
        CmsPageFrontEndCommand
    {
        /// <summary>
        /// Метод выполнения команды.
        /// </summary>
        public override CmsPage ExecuteOne()
        {
            CmsPage entity = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // Without a SQL unit of work the cast gives null and the method returns null without
            // touching the database.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                // Получение данных на уровне базы данных.
                var entityMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();
                // ExecuteMultiReader hands back the mapped page itself, so there is no
                // FirstOrDefault step as in the copy command; the fixed literals "Page" and
                // "PageControl" go along with the lookup values.
                entity = SqlUtility<CmsPage, int>.ExecuteMultiReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageGetFrontEndPage",
                    new
                        {
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            CommandParameter.SystemLanguageId,
                            CommandParameter.PageUrl,
                            ContentType = "Page",
                            PageControlContentType = "PageControl"
                        },
                    entityMapper);
            }

            // Null when no SQL unit of work was found; otherwise whatever ExecuteMultiReader
            // returned.
            return entity;
        }
    }
}
