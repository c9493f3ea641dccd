using System.Web;
using Lannorex.ContentManagementFramework.SystemFacade;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
	/// <summary>
	/// Defines method for getting custom routing data.
	/// </summary>
	public interface ICustomRouteService
	{
		/// <summary>
		/// Gets the custom route data.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		ICustomRouteData GetCustomRouteData(HttpContextBase context);
	}
}
