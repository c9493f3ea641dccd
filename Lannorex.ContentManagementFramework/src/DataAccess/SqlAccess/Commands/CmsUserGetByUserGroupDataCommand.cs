/*
 * Loads the users linked to a user group, scoped by SiteId and SiteGroupId, through
 * cms_sp_UsersSelectForUserGroup. It reads on the current SQL unit of work's connection and
 * transaction and maps rows with the locator's CmsUser mapper. The CmsUserEntity alias names the
 * domain CmsUser class.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain.Commands.CmsUser;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using CmsUserEntity = Lannorex.ContentManagementFramework.Domain.CmsUser;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Загружает список пользователей привязанных к группе.
    /// </summary>
    internal class CmsUserGetByUserGroupDataCommand : CmsUserGetByUserGroupCommand
    {
        public override IQueryable<CmsUserEntity> Execute()
        {
            IEnumerable<CmsUserEntity> list = null;

            // When the factory's unit of work is not a SqlUnitOfWork, the cast yields null and
            // list stays null.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsUserEntity>>().Get(false) as SqlUnitOfWork<CmsUserEntity>;
            if (sqlUnitOfWork != null)
            {
                // UserGroupId selects the group, and the other two values limit the result to a
                // site and site group.
                list = SqlUtility<CmsUserEntity, int>.ExecuteReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_UsersSelectForUserGroup",
                    new
                    {
                        CommandParameter.SiteId,
                        CommandParameter.SiteGroupId,
                        CommandParameter.UserGroupId
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsUserEntity, int>>());
            }
            // A null list becomes an empty queryable, so a missing unit of work and a group with
            // no users look the same to the caller.
            return list != null ? list.AsQueryable() : (new List<CmsUserEntity>()).AsQueryable();
        }
    }
}
