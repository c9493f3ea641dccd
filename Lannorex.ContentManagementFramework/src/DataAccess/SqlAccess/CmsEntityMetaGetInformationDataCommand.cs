/*
 * Reads the meta information of one entity, keyed by its id and type key, in a single
 * stored-procedure call on the current SQL unit of work. The unit of work and the mapper both come
 * from the service locator, and the multi-reader uses the mapper to build one
 * CmsEntityMetaInformation from the procedure's results.
 */
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess
{
    /// <summary>
    /// Команда вычисления метаданных сущности
    /// </summary>
    internal class CmsEntityMetaGetInformationDataCommand : CmsEntityMetaGetInformationCommand
    {
        public override CmsEntityMetaInformation ExecuteOne()
        {
            CmsEntityMetaInformation result = null;

            IUnitOfWorkFactory<CmsEntityMetaInformation> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsEntityMetaInformation>>();

            // If the factory gives a unit of work of another kind, the cast yields null, no query
            // runs and the method returns null.
            SqlUnitOfWork<CmsEntityMetaInformation> uow = uowf.Get() as SqlUnitOfWork<CmsEntityMetaInformation>;
            if (uow != null)
            {
                ISqlEntityDataMapper<CmsEntityMetaInformation, int> mapper =
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsEntityMetaInformation, int>>();

                result = SqlUtility<CmsEntityMetaInformation, int>.ExecuteMultiReader(uow.Connection, uow.Transaction,
                    "cms_sp_EntityMetaSelectFor", new { CommandParameter.EntityId, EntityType = CommandParameter.EntityTypeKey }, mapper);
            }

            return result;
        }
    }
}
