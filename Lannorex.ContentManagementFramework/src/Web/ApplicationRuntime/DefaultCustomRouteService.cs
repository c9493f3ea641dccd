/*
 * Default custom route service that supplies no route data, returning null for every request
 * context.
 */
using System.Web;
using Lannorex.ContentManagementFramework.SystemFacade;


namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    public class DefaultCustomRouteService : ICustomRouteService
    {

        public virtual ICustomRouteData GetCustomRouteData(HttpContextBase context)
        {
            return null;
        }
    }
}
