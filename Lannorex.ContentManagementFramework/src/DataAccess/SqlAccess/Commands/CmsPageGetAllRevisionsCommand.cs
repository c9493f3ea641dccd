/*
 * Lists the revisions of one page by running cms_sp_PageRevisionSelectAll with the command's Id,
 * site and site group and the content type "Page". The unit-of-work factory and CmsPage mapper
 * come from the service locator; SqlUtility.ExecuteReader maps the rows, and the result is wrapped
 * as IQueryable.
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
    /// Команда получения ревизий страницы
    /// </summary>
    internal class CmsPageGetAllRevisionsCommand :
        CmsEntityGetAllRevisionsCommand<CmsPage>
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> entities = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // Opened without a transaction; if the factory does not give a SQL unit of work, the
            // cast gives null and the query is skipped.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                // Получение данных на уровне базы данных.
                var entityMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();
                // Id, SiteId and SiteGroupId come from the command parameter, while ContentType is
                // always the literal "Page".
                entities = SqlUtility<CmsPage, int>.ExecuteReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageRevisionSelectAll",
                    new
                        {
                            CommandParameter.Id,
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            ContentType = "Page"
                        },
                    entityMapper);
            }

            // An empty list stands in when nothing was read, so the method never returns null.
            return entities != null ? entities.AsQueryable() : new List<CmsPage>().AsQueryable();
        }
    }
}
