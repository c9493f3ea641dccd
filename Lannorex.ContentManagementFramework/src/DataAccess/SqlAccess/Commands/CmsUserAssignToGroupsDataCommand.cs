/*
 * Adds or removes user-group assignments in one non-query call, with the stored procedure chosen
 * by IsForRemove.
 */
using System.Linq;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Добавляет и удаляет роли пользователю.
    /// </summary>
    internal class CmsUserAssignToGroupsDataCommand : CmsUserAssignToGroupsCommand
    {
        public override IQueryable<CmsUserInformation> Execute()
        {
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsUserInformation>>();
            // A null cast result skips the call, and the groups stay unchanged.
            var sqlUnitOfWork = unitOfWorkFactory.Get(false) as SqlUnitOfWork<CmsUserInformation>;

            if (sqlUnitOfWork != null)
            {
                // The whole CommandParameter object is passed as the parameter source instead of a
                // projection, so every property it exposes reaches SqlUtility. IsForRemove set to
                // true picks cms_sp_UserRemoveGroups, and false picks cms_sp_UserAssignGroups.
                SqlUtility<CmsUserInformation, int>.ExecuteNonQuery(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    CommandParameter.IsForRemove ? "cms_sp_UserRemoveGroups" : "cms_sp_UserAssignGroups",
                    CommandParameter,
                    new CmsUserInformationAllForManagementDataMapper(), false);
            }

            // Returns null in every case, since the change is not read back.
            return null;
        }
    }
}
