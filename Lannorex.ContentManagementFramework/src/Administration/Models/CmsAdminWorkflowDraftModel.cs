namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// A draft revision in the workflow grid; EntityType names the revision service.
	/// </summary>
	public class CmsAdminWorkflowDraftModel
	{
		public int Id { get; set; }

		public string EntityType { get; set; }

		public string Title { get; set; }
	}
}
