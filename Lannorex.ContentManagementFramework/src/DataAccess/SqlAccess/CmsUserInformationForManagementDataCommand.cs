/*
 * Returns users for management in one of two ways. With a positive Id it reads a single user
 * through cms_sp_GetUserForManagement. Otherwise it reads a paged, sorted list scoped to a site
 * and site group through cms_sp_GetUsersForManagement. Both reads use the connection and
 * transaction of the current SQL unit of work and the same
 * CmsUserInformationAllForManagementDataMapper. The result always comes back as a non-null
 * IQueryable over an in-memory sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess
{
    // Код будет выполняться в UnitOfWork, если туда была добавлена данная команда.
    internal class CmsUserInformationForManagementDataCommand : CmsUserInformationForManagementCommand
    {
        public override IQueryable<CmsUserInformation> Execute()
        {
            IEnumerable<CmsUserInformation> list = null;

            // If the factory's unit of work is not a SqlUnitOfWork, the cast yields null, list
            // stays null and the method returns an empty sequence.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsUserInformation>>().Get(false) as SqlUnitOfWork<CmsUserInformation>;
            if (sqlUnitOfWork != null)
            {
                // Zero or a negative Id selects the list branch. For example, Id = 17 loads only
                // the user with that id, while Id = 0 loads a page using CurrentPage and
                // PageCapacity.
                if (CommandParameter.Id > 0)
                {
                    // Загружается один конкретный пользователь
                    var entity = SqlUtility<CmsUserInformation, int>.ExecuteMultiReader(
                        sqlUnitOfWork.Connection,
                        sqlUnitOfWork.Transaction,
                        "cms_sp_GetUserForManagement",
                        new
                        {
                            CommandParameter.Id
                        },
                        new CmsUserInformationAllForManagementDataMapper());
                    // A missing user leaves list null, so the caller gets an empty sequence rather
                    // than a list holding a null element.
                    if (entity != null)
                    {
                        list = new List<CmsUserInformation> { entity };
                    }
                }
                else
                {
                    // Загружается весь список пользователей
                    list = SqlUtility<CmsUserInformation, int>.ExecuteReader(
                        sqlUnitOfWork.Connection,
                        sqlUnitOfWork.Transaction,
                        "cms_sp_GetUsersForManagement",
                        new
                        {
                            CommandParameter.CurrentPage,
                            CommandParameter.PageCapacity,
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            CommandParameter.SortField,
                            CommandParameter.SortDirection
                        },
                        new CmsUserInformationAllForManagementDataMapper());
                }
            }

            // A null list becomes an empty queryable, so callers can enumerate the result without
            // checking for null.
            return list != null ? list.AsQueryable() : (new List<CmsUserInformation>()).AsQueryable();
        }
    }
}
