using System.Runtime.InteropServices;
using System.Web.Mvc;
using System.Web.Routing;

namespace Lannorex.ContentManagementFramework.Administration
{
	/// <summary>
	/// Route mapping helpers of the administration area registration.
	/// </summary>
	[ComVisible(false)]
	public static class CmsAdministrationRouteExtensions
	{
		/// <summary>
		/// Maps a route of the administration area. Its controllers are looked for only in the
		/// given namespaces, by default the admin controllers' namespace.
		/// </summary>
		[ComVisible(false)]
		public static Route CmsAdministrationMapRoute(this AreaRegistrationContext context, string name, string url, object defaults, object constraints = null, string[] namespaces = null)
		{
			return context.MapRoute(name, url, defaults, constraints, namespaces ?? new[] { typeof(Controllers.CmsAdminController).Namespace });
		}

		/// <summary>
		/// Maps a route outside the administration area (no area token), for controllers of the
		/// given namespaces.
		/// </summary>
		[ComVisible(false)]
		public static Route NonCmsMapRoute(this AreaRegistrationContext context, string name, string url, object defaults, object constraints, string[] namespaces)
		{
			return context.Routes.MapRoute(name, url, defaults, constraints, namespaces);
		}

		/// <summary>
		/// Requests matching the URL pattern bypass routing (served as files or by handlers).
		/// </summary>
		[ComVisible(false)]
		public static void CmsAdministrationIgnoreRoute(this RouteCollection routes, string url)
		{
			routes.IgnoreRoute(url);
		}
	}
}
