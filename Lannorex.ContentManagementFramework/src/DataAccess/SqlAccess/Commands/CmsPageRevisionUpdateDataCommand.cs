/*
 * Writes the revision flags of one page entity by running cms_sp_PageRevisionSave as a non-query
 * on the current SQL unit of work's connection and transaction. Every value it sends comes from
 * CommandParameter except ControlType, which is fixed. No data is read back.
 */
using System.Linq;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsPageRevisionUpdateDataCommand : CmsEntityRevisionUpdateCommand<CmsPage>        
    {
        public override IQueryable<CmsPage> Execute()
        {
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsPage>>();
            var unitOfWork = unitOfWorkFactory.Get() as SqlUnitOfWork<CmsPage>;

            // If the factory's unit of work is not a SqlUnitOfWork, the cast gives null and
            // nothing is written, with no error raised here.
            if (unitOfWork != null)
            {
                var mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsPage, int>>();

                // ControlType is fixed to PageControl, while EntityType comes from
                // CommandParameter.EntityTypeParameter instead of the literal Page that the select
                // commands use. The value returned by ExecuteNonQuery is discarded.
                SqlUtility<CmsPage, int>.ExecuteNonQuery(unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_PageRevisionSave",
                    new
                        {
                            EntityId = CommandParameter.EntityId, 
                            EntityType = CommandParameter.EntityTypeParameter,
                            ControlType = "PageControl",
                            IsLatestRevision = CommandParameter.IsLatestRevision, 
                            IsLatestCompletedRevision = CommandParameter.IsLatestCompletedRevision, 
                            WorkflowId = CommandParameter.WorkflowId,
                            IsDeleted = CommandParameter.IsDeleted
                        }, mapper);
            }
            // Execute returns null in every case, so callers must not enumerate its result.
            return null;
        }
    }
}
