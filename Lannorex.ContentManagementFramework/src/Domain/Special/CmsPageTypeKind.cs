namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Type of data of CMS pages.
	/// </summary>
	public enum CmsPageTypeKind
	{
		/// <summary>
		/// Not defined
		/// </summary>
		NotDefined = 0,

		/// <summary>
		/// A type of page content with standart MVC.
		/// </summary>
		AspNetMvc = 1,

		/// <summary>
		/// A type of page content with standart ASPX.
		/// </summary>
		AspNetForm = 2
	}
}
