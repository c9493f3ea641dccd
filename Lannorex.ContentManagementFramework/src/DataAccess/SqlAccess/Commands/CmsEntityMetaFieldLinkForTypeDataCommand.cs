/*
 * Lists the links between an entity type and its meta fields for the command's EntityType
 * property, reading them through a stored procedure on the current SQL unit of work.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System.Collections.Generic;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда получения списка связок типа сущности со свойствами
    /// </summary>
    internal class CmsEntityMetaFieldLinkForTypeDataCommand : CmsEntityMetaFieldLinkForTypeCommand
    {
        public override IQueryable<CmsEntityMetaFieldLink> Execute()
        {
            IQueryable<CmsEntityMetaFieldLink> result = null;


            IUnitOfWorkFactory<CmsEntityMetaFieldLink> uowf
                = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsEntityMetaFieldLink>>();

            SqlUnitOfWork<CmsEntityMetaFieldLink> uow = uowf.Get() as SqlUnitOfWork<CmsEntityMetaFieldLink>;
            if (uow != null)
            {
                ISqlEntityDataMapper<CmsEntityMetaFieldLink, int> mapper = 
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsEntityMetaFieldLink, int>>();

                // The type comes from the command's own EntityType property, not from
                // CommandParameter as in the other commands.
                result = SqlUtility<CmsEntityMetaFieldLink, int>
                    .ExecuteReader(uow.Connection, uow.Transaction, "cms_sp_EntityMetaFieldLinkSelectForType", 
                    new { EntityType }, mapper).AsQueryable();            
            }

            // The null-coalescing fallback gives an empty query when no SQL unit of work was
            // obtained, so the method never returns null.
            return result ?? new List<CmsEntityMetaFieldLink>().AsQueryable<CmsEntityMetaFieldLink>();
        }
    }
}
