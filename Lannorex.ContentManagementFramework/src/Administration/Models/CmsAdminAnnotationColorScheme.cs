namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The colour notes of one user group are drawn in.
	/// </summary>
	public class CmsAdminAnnotationColorScheme
	{
		public string Color { get; set; }

		public int UserGroupId { get; set; }

		public string UserGroupName { get; set; }
	}
}
