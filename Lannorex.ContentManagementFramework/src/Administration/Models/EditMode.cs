namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// How a content form is shown: for editing, or read-only as a revision.
	/// </summary>
	public enum EditMode
	{
		Usual = 0,

		Revision = 1
	}
}
