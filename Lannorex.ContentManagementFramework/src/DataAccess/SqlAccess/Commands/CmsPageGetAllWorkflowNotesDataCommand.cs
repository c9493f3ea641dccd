using System.Collections.Generic;
using System.Linq;

using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands
{
    /// <summary>
    /// Команда получения рабочих заметок для страницы
    /// </summary>
    internal class CmsPageGetAllWorkflowNotesDataCommand :
        CmsEntityGetAllWorkflowNotesCommand<CmsPage>
    {
        /// <summary>
        /// Метод выполнения команды
        /// </summary>
        public override IQueryable<CmsWorkflow> Execute()
        {
            IEnumerable<CmsWorkflow> entities = null;

            // Получение используемого UnitOfWork.
            var unitOfWorkFactory = DependencyServiceLocator.Current.GetInstance<IUnitOfWorkFactory<CmsWorkflow>>();
            // The unit of work and the mapper are resolved for CmsWorkflow, not CmsPage, because
            // the rows returned are workflow notes.
            var unitOfWork = unitOfWorkFactory.Get(isNeedTransaction: false) as SqlUnitOfWork<CmsWorkflow>;

            if (unitOfWork != null)
            {
                // Получение данных на уровне базы данных.
                var entityMapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<CmsWorkflow, System.Guid>>();
                // ContentType "Page" limits the notes to page content for the given Id, site and
                // site group. Each workflow is then read with its history, the notes of its steps.
                entities = SqlUtility<CmsWorkflow, System.Guid>.ExecuteReader(
                    unitOfWork.Connection,
                    unitOfWork.Transaction,
                    "cms_sp_PageWorkflowNotesSelectAll",
                    new
                        {
                            CommandParameter.Id,
                            CommandParameter.SiteId,
                            CommandParameter.SiteGroupId,
                            ContentType = "Page"
                        },
                    entityMapper)
                    .Select(p => SqlUtility<CmsWorkflow, System.Guid>.ExecuteMultiReader(
                        unitOfWork.Connection, unitOfWork.Transaction, "cms_sp_WorkflowSelectOne", new { WorkflowId = p.Id }, entityMapper))
                    .ToList();
            }

            // Never returns null; an empty queryable covers both no rows and no SQL unit of work.
            return entities != null ? entities.AsQueryable() : new List<CmsWorkflow>().AsQueryable();
        }
    }
}
