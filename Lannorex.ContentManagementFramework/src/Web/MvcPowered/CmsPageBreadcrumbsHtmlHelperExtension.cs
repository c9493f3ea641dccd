using System.Runtime.InteropServices;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Extensions for HtmlHelper to work with CMS Page Breadcrumbs
	/// </summary>
	[ComVisible(false)]
	public static class CmsPageBreadcrumbsHtmlHelperExtension
	{
		/// <summary>
		/// Extension method to get instance of CMS page Breadcrumbs for Mvc View
		/// </summary>
		/// <param name="htmlHelper">see <see cref="HtmlHelper"/></param>
		/// <param name="htmlAttributes">Attributes for rendering component's container</param>
		/// <returns>see <see cref="CmsPageBreadcrumbs"/></returns>
		[ComVisible(false)]
		public static CmsPageBreadcrumbs PageBreadcrumbs(this HtmlHelper htmlHelper, object htmlAttributes = null)
		{
			// Attributes returns the component itself, so a view can keep chaining calls such as
			// ForPage and PlaceholderPageMode on the result.
			return new CmsPageBreadcrumbs(htmlHelper).Attributes(htmlAttributes);
		}
	}
}
