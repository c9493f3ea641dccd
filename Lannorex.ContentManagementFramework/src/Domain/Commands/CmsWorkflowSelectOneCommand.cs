/*
 * Abstract command that names the single-workflow query and keys its cache by the workflow's Guid
 * alone.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects a workflow with its history.
	/// </summary>
	public abstract class CmsWorkflowSelectOneCommand : BaseEntityParameterCommand<CmsWorkflow, CmsWorkflowSelectOneCommandParameter>
	{
		public override string CacheKey
		{
			// The Guid is formatted in its default hyphenated text, so each workflow id gives its
			// own key.
			get { return string.Format("WorkflowId_{0}", CommandParameter.WorkflowId); }
		}

		public override string CommandName
		{
			get { return "CmsWorkflowSelectOneCommand"; }
		}
	}
}
