/*
 * Saves the revision flags of an entity of an Int32-keyed type T: its id, type parameter, latest
 * and latest-completed markers and workflow id, all through one stored procedure. The unit-of-work
 * factory and the mapper are resolved for T, so this one generic command serves each entity type
 * that has both registered with the locator.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда обновления ревизии сущности
    /// </summary>
    internal class CmsEntityRevisionUpdateDataCommand<T> : CmsEntityRevisionUpdateCommand<T> where T : class, IEntityObject<int>, new()
    {
        public override IQueryable<T> Execute()
        {
            IUnitOfWorkFactory<T> uowf =
                DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<T>>();

            SqlUnitOfWork<T> uow = uowf.Get() as SqlUnitOfWork<T>;
            if (uow != null)
            {
                ISqlEntityDataMapper<T, int> mapper =
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<T, int>>();

                // The mapper is passed along, but the parameters come from an anonymous object
                // built from CommandParameter, not from a T instance.
                SqlUtility<T, int>.ExecuteNonQuery(
                    uow.Connection,
                    uow.Transaction,
                    "cms_sp_EntityRevisionSave",
                    new
                    {
                        CommandParameter.EntityId,
                        EntityType = CommandParameter.EntityTypeParameter,
                        CommandParameter.IsLatestRevision,
                        CommandParameter.IsLatestCompletedRevision,
                        CommandParameter.WorkflowId
                    },
                    mapper);

            }

            // Returns null whether or not the save ran.
            return null;
        }
    }
}
