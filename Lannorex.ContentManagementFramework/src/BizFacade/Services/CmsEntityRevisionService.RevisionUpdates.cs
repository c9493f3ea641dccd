#region references

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	public abstract partial class CmsEntityRevisionService<T>
	{
		/// <summary>
		/// Stores the revision flags and the workflow link the workflow left on the entity (the
		/// revision update command registered for T).
		/// </summary>
		[ComVisible(false)]
		protected virtual void UpdateCurrentRevision(T entity)
		{
			Guard.ArgumentNotNull(entity, "entity");
			var command = DependencyServiceLocator.Current.GetInstance<CmsEntityRevisionUpdateCommand<T>>();
			command.ConfigureCommand(new CmsEntityRevisionUpdateCommandParameter
				{
					EntityId = entity.Id,
					EntityTypeParameter = entity.TypeParameter,
					IsLatestRevision = entity.IsLatestRevision,
					IsLatestCompletedRevision = entity.IsLatestCompletedRevision,
					WorkflowId = entity.WorkflowId
				});
			Execute(command);
		}

		/// <summary>
		/// Discards one revision, a draft of the workflow's list: the entity's other revisions stay.
		/// Remove(id) of the service itself still removes the entity with all its revisions.
		/// </summary>
		void ICmsEntityRevisionService.Remove(int id)
		{
			T entity = FindOne(id);
			if (entity != null)
			{
				var command = DependencyServiceLocator.Current.GetInstance<CmsEntityRevisionUpdateCommand<T>>();
				command.ConfigureCommand(new CmsEntityRevisionUpdateCommandParameter
					{
						EntityId = entity.Id,
						EntityTypeParameter = entity.TypeParameter,
						IsLatestRevision = false,
						IsDeleted = true
					});
				Execute(command);
			}
		}
	}
}
