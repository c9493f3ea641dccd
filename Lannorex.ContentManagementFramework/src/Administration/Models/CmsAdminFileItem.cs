namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// A file or folder of a file system view; folders carry the items inside them.
	/// </summary>
	public class CmsAdminFileItem
	{
		public string Id { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// Path of the folder holding the item, from the view's root.
		/// </summary>
		public string RootDirectory { get; set; }

		/// <summary>
		/// Lower-case extension without the dot; files only.
		/// </summary>
		public string Ext { get; set; }

		public bool IsFile { get; set; }

		public CmsAdminFileItem[] NestedFileItems { get; set; }
	}
}
