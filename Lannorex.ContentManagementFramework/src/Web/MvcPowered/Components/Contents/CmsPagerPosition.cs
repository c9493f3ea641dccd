namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Contents
{
	/// <summary>
	/// Defines а position of pager in enlarged list.
	/// </summary>
	public enum CmsPagerPosition
	{
		/// <summary>
		/// Where the pager is drawn relative to the list.
		/// </summary>
		Top,
		Bottom,
		TopAndBottom
	}
}
