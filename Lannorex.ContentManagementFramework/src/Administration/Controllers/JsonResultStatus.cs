namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Answer of the admin AJAX actions, sent as its number (0 or 1).
	/// </summary>
	public enum JsonResultStatus
	{
		Fail = 0,

		Success = 1
	}
}
