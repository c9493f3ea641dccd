/*
 * Saves a user's information and chooses between update and create by the Id on the command
 * parameter, then runs the chosen stored procedure on the current SQL unit of work. Both branches
 * pass the whole parameter object and a newly made management data mapper rather than one from the
 * locator.
 */
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда создания/обновления пользователя с его группами
    /// </summary>
    internal class CmsCreateUpdateUserAndAssignGroupsDataCommand : CmsCreateUpdateUserCommand
    {
        public override IQueryable<CmsUserInformation> Execute()
        {
            IUnitOfWorkFactory<CmsUserInformation> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsUserInformation>>();

            SqlUnitOfWork<CmsUserInformation> uow = uowf.Get() as SqlUnitOfWork<CmsUserInformation>;
            if (uow != null)
            {
                // для обновления данных по пользователю 
                if (CommandParameter.Id > 0)
                {
                    SqlUtility<CmsUserInformation, int>.ExecuteNonQuery
                        (uow.Connection,
                         uow.Transaction,
                         "cms_sp_UpdateUser",
                         CommandParameter,
                         new CmsUserInformationAllForManagementDataMapper());
                }
                // для создания нового пользователя
                else
                {
                    // With the trailing true, the call's result is written back to
                    // CommandParameter.Id, so after a create the caller's parameter holds the new
                    // user's id; for example, 0 becomes the value the call returns.
                    CommandParameter.Id = SqlUtility<CmsUserInformation, int>.ExecuteNonQuery
                        (uow.Connection,
                         uow.Transaction,
                         "cms_sp_CreateUser",
                         CommandParameter,
                         new CmsUserInformationAllForManagementDataMapper(),
                         true);
                }
            }

            return null;
        }
    }
}
