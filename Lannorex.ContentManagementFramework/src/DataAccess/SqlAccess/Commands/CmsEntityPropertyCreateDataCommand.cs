/*
 * Creates a property of an entity for a content type and returns the created meta field, taking it
 * as the first row the creation procedure returns on the current SQL unit of work.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда создания свойства сущности для типа контента
    /// </summary>
    internal class CmsEntityPropertyCreateDataCommand : CmsEntityPropertyCreateCommand
    {
        public override CmsEntityMetaField ExecuteOne()
        {
            CmsEntityMetaField result = null;

            IUnitOfWorkFactory<CmsEntityMetaField> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsEntityMetaField>>();

            SqlUnitOfWork<CmsEntityMetaField> uow = uowf.Get() as SqlUnitOfWork<CmsEntityMetaField>;
            if (uow != null)
            {
                // A reader call is used instead of a non-query so that the rows the procedure
                // returns can be mapped back into CmsEntityMetaField.
                var entityMetaFields =
                    SqlUtility<CmsEntityMetaField, int>.ExecuteReader(
                        uow.Connection,
                        uow.Transaction,
                        "cms_sp_CreateEntityProperty",
                        CommandParameter,
                        DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsEntityMetaField, int>>());

                if (entityMetaFields != null)
                {
                    // If the procedure returns no rows, FirstOrDefault gives null; any rows after
                    // the first are ignored.
                    result = entityMetaFields.FirstOrDefault();
                }
            }

            return result;
        }
    }
}
