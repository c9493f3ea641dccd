using System;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Base of entities kept in revisions that go through the approval workflow.
	/// </summary>
	[Serializable]
	public abstract class CmsRevisionableEntityObject : CmsLocalizedEntityObject, IWorkflowEntityObject<int>
	{
		/// <summary>
		/// Loaded workflow; cleared when WorkflowId is set through the Workflow setter.
		/// </summary>
		[NonSerialized]
		private CmsWorkflow _workflow;

		/// <summary>
		/// Workflow of this revision; null means none was started.
		/// </summary>
		public virtual Guid? WorkflowId { get; set; }

		/// <summary>
		/// True for the latest approved revision.
		/// </summary>
		public virtual bool? IsLatestCompletedRevision { get; set; }

		/// <summary>
		/// True for the newest revision, approved or not.
		/// </summary>
		public virtual bool? IsLatestRevision { get; set; }

		/// <summary>
		/// True for a revision marked as deleted.
		/// </summary>
		public virtual bool? IsDeleted { get; set; }

		/// <summary>
		/// Workflow loaded by WorkflowId on first read.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsWorkflow Workflow
		{
			get
			{
				if (_workflow == null && WorkflowId.HasValue)
				{
					_workflow = new BusinessServiceFacade<CmsWorkflow, Guid>().FindOne(WorkflowId.Value);
				}
				return _workflow;
			}
			set
			{
				WorkflowId = value != null ? value.Id : (Guid?)null;
				_workflow = value;
			}
		}
	}
}
