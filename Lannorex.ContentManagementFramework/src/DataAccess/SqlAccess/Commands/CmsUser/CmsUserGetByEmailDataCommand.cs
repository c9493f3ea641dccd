/*
 * Looks up users by email within a site and site group through cms_sp_UserGetByEmail and returns
 * them as a queryable. The CmsUserEntity alias points at the domain CmsUser class, which keeps it
 * apart from the CmsUser namespace this command lives in.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain.Commands.CmsUser;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using CmsUserEntity = Lannorex.ContentManagementFramework.Domain.CmsUser;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands.CmsUser
{
    internal class CmsUserGetByEmailDataCommand : CmsUserGetByEmailCommand
    {
        public override IQueryable<CmsUserEntity> Execute()
        {
            IEnumerable<CmsUserEntity> list = null;

            // The cast gives null when the factory's unit of work is not a SqlUnitOfWork, and then
            // no lookup runs.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsUserEntity>>().Get(false) as SqlUnitOfWork<CmsUserEntity>;
            if (sqlUnitOfWork != null)
            {
                // The mapper comes from the locator for the domain CmsUser type keyed by int.
                list = SqlUtility<CmsUserEntity, int>.ExecuteReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_UserGetByEmail",
                    new
                    {
                        CommandParameter.SiteId,
                        CommandParameter.SiteGroupId,
                        CommandParameter.Email
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsUserEntity, int>>());
            }
            // Always returns a queryable. It is empty when no SQL unit of work was found.
            return list != null ? list.AsQueryable() : (new List<CmsUserEntity>()).AsQueryable();
        }
    }
}
