namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Defines a behavior of placeholder pages.
	/// </summary>
	public enum PlaceholderPagesMode
	{
		/// <summary>
		/// Use usual template for visualization.
		/// </summary>
		UsualPage = 0,

		/// <summary>
		/// Do not visualize.
		/// </summary>
		Hide = 1,

		/// <summary>
		/// Do not visualize and do not generate links.
		/// </summary>
		NotClickable = 2,
	}
}
