using System.Runtime.InteropServices;
using System.Web.Mvc;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Extensions for HtmlHelper to work with CMS Grid
	/// </summary>
	[ComVisible(false)]
	public static class CmsGridExtensions
	{
		/// <summary>
		/// Extension method to get instance of CMS Grid for Mvc View
		/// </summary>
		/// <typeparam name="T">Type model presentation</typeparam>
		/// <param name="htmlHelper">see <see cref="HtmlHelper"/></param>
		/// <param name="model">Model presentation</param>
		/// <param name="htmlAttributes">Attributes for rendering component's container</param>
		/// <returns>see <see cref="CmsGrid{TItem}"/></returns>
		[ComVisible(false)]
		public static CmsGrid<T> CmsGrid<T>(this HtmlHelper htmlHelper,
			System.Collections.Generic.IEnumerable<T> model,
			object htmlAttributes = null)
		{
			// Only the helper is checked; a null model is passed on to the grid as it is.
			Guard.ArgumentNotNull(htmlHelper, "htmlHelper");

			return new CmsGrid<T>(htmlHelper, model).Attributes(htmlAttributes);
		}
	}
}
