using System.Runtime.InteropServices;
using System.Web;
using System.Web.Routing;

namespace Lannorex.ContentManagementFramework.Administration
{
	/// <summary>
	/// Цмс контст для мыноей области администрирования.
	/// </summary>
	[ComVisible(false)]
	public class CmsAdminAreaRouteConstraint : IRouteConstraint
	{
		/// <summary>
		/// Провека.
		/// </summary>
		/// <param name="httpContext">HTTP context.</param>
		/// <param name="route">Route.</param>
		/// <param name="parameterName">Имя параметра.</param>
		/// <param name="values">Values</param>
		/// <param name="routeDirection">Route direction</param>
		[ComVisible(false)]
		public bool Match(HttpContextBase httpContext, Route route, string parameterName, RouteValueDictionary values,
						  RouteDirection routeDirection)
		{
			// Only the first six characters of the raw URL are compared, ignoring case, so
			// "/Admin" and "/administrator" both match; a URL shorter than "/admin" does not
			// match.
			return string.Compare(httpContext.Request.RawUrl, 0, "/admin", 0, "/admin".Length,
								  System.StringComparison.OrdinalIgnoreCase) == 0;
		}
	}

}
