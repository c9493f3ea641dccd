using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The users a revision can be sent to for approval, and the one chosen.
	/// </summary>
	public class CmsAdminWorkflowReassignForApprovalModel
	{
		public IEnumerable<CmsUser> Users { get; private set; }

		public int? AssignedUserId { get; set; }

		public CmsAdminWorkflowReassignForApprovalModel(IEnumerable<CmsUser> users)
		{
			Users = users ?? new List<CmsUser>();
		}
	}
}
