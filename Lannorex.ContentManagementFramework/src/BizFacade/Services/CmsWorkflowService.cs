#region using...

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис рабочих процессов согласования
	/// </summary>
	[ComVisible(false)]
	public class CmsWorkflowService : CmsBusinessService<CmsWorkflow, Guid>
	{
		/// <summary>
		/// The workflow with its history (the states it went through), which the workflow storage
		/// reads its latest state from.
		/// </summary>
		[ComVisible(false)]
		public override CmsWorkflow FindOne(Guid id)
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsWorkflowSelectOneCommand>();
			command.ConfigureCommand(new CmsWorkflowSelectOneCommandParameter { WorkflowId = id });
			return FindOne(command);
		}

		/// <summary>
		/// The workflows with their notes that the entity's revisions went through, within the
		/// context site.
		/// </summary>
		[ComVisible(false)]
		public virtual IEnumerable<CmsWorkflow> FindAllWorkflowNotes<T>(T entity) where T : class, IEntityObject<int>
		{
			Guard.ArgumentNotNull(entity, "entity");
			var command = DependencyServiceLocator.Current.GetInstance<CmsEntityGetAllWorkflowNotesCommand<T>>();
			var parameter = new CmsEntityGetAllWorkflowNotesCommandParameter { Id = entity.Id };
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			return Find(command);
		}
	}
}
