/*
 * Selects pages by a page key within a site and site group, passing the administration-area flag,
 * through cms_sp_PageSelectAllByPageKey. Unlike the other read commands here, it sends no
 * ContentType value, and every argument comes from the command parameter. The unit-of-work factory
 * and CmsPage mapper come from the service locator, and the mapped rows are returned as
 * IQueryable.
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
    /// Команда получения сущности в зависимости от контекста
    /// </summary>
    public class CmsPageSelectAllByPageKeyDataCommand :
        CmsPageSelectAllByPageKeyCommand
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override IQueryable<CmsPage> Execute()
        {
            IEnumerable<CmsPage> entities = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            // No transaction is requested; a unit of work that is not SQL-based gives null and the
            // query is skipped.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsPage>;

            if (unitOfWork != null)
            {
                // Получение данных на уровне базы данных.
                var entityMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();
                // The four values are read straight from the command parameter, with no literals
                // added to the argument object.
                entities = SqlUtility<CmsPage, int>.ExecuteReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageSelectAllByPageKey",
                    new
                        {
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            CommandParameter.IsInAdministrationArea,
                            CommandParameter.PageKey
                        },
                    entityMapper);
            }

            // The result is never null: an empty list is used when the query did not run or
            // returned null.
            return entities != null ? entities.AsQueryable() : new List<CmsPage>().AsQueryable();
        }
    }
}
