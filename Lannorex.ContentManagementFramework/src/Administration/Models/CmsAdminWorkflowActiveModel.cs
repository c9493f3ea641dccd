using System;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// A revision in the workflow grid whose workflow is running, with its latest state.
	/// </summary>
	public class CmsAdminWorkflowActiveModel
	{
		public int Id { get; set; }

		public string EntityType { get; set; }

		public string Title { get; set; }

		public DateTime? ApprovalDate { get; set; }

		public int Cycle { get; set; }

		public int State { get; set; }

		public string Status { get; set; }

		public int? UserGroupId { get; set; }

		public int? UserId { get; set; }

		public string UserGroup { get; set; }

		public string User { get; set; }
	}
}
