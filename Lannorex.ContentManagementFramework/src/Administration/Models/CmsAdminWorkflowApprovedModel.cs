namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// An approved revision in the workflow grid.
	/// </summary>
	public class CmsAdminWorkflowApprovedModel
	{
		public int Id { get; set; }

		public string EntityType { get; set; }

		public string Title { get; set; }
	}
}
