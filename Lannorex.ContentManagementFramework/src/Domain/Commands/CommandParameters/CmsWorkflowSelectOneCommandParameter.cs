using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects a workflow with its history.
	/// </summary>
	public class CmsWorkflowSelectOneCommandParameter : IEntityCommandParameter
	{
		public Guid WorkflowId { get; set; }
	}
}
