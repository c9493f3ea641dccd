/*
 * Loads one CmsUserInformation for a login name within a site and site group. It runs
 * cms_sp_GetUserAndUserGroups on the connection and transaction of the current SQL unit of work,
 * and CmsUserInformationAllForManagementDataMapper maps the multi-result read.
 */
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess
{
    // Код будет выполняться в UnitOfWork, если туда была добавлена данная команда.
    internal class CmsUserGetInformationDataCommand : CmsUserGetInformationCommand
    {
        public override CmsUserInformation ExecuteOne()
        {
            CmsUserInformation cmsUserInformation = null;

            // The as cast gives null when the factory returns something other than a SqlUnitOfWork
            // for this type, and then no query runs.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsUserInformation>>().Get(false) as SqlUnitOfWork<CmsUserInformation>;
            if (sqlUnitOfWork != null)
            {
                // The anonymous object takes its member names from the CommandParameter
                // properties, so renaming one changes the name handed to SqlUtility.
                cmsUserInformation = SqlUtility<CmsUserInformation, int>.ExecuteMultiReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_GetUserAndUserGroups",
                    new
                    {
                        CommandParameter.LoginName,
                        CommandParameter.SiteId,
                        CommandParameter.SiteGroupId
                    },
                    new CmsUserInformationAllForManagementDataMapper());
            }

            // Null when no SQL unit of work was available, otherwise whatever ExecuteMultiReader
            // produced.
            return cmsUserInformation;
        }
    }
}
