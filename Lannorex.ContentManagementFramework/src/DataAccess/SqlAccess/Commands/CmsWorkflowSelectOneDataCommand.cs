/*
 * Loads one workflow by WorkflowId through cms_sp_WorkflowSelectOne on the current SQL unit of
 * work. Unlike the other commands here, it keys the entity by Guid.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    internal class CmsWorkflowSelectOneDataCommand : CmsWorkflowSelectOneCommand
    {
        public override CmsWorkflow ExecuteOne()
        {
            CmsWorkflow result = null;
            // A failed cast leaves result null and skips the read.
            var sqlUnitOfWork = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsWorkflow>>().Get(false) as SqlUnitOfWork<CmsWorkflow>;

            if (sqlUnitOfWork != null)
            {
                // The key type must match the mapper registration. Asking for
                // ISqlEntityDataMapper<CmsWorkflow, int> would resolve a different service.
                result = SqlUtility<CmsWorkflow, System.Guid>.ExecuteMultiReader(
                    sqlUnitOfWork.Connection,
                    sqlUnitOfWork.Transaction,
                    "cms_sp_WorkflowSelectOne",
                    new
                    {
                        CommandParameter.WorkflowId
                    },
                    DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsWorkflow, System.Guid>>());
            }

            // Null when no SQL unit of work was found, otherwise whatever ExecuteMultiReader
            // returned.
            return result;
        }
    }
}
