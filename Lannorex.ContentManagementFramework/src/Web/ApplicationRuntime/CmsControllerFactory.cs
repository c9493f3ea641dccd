/*
 * Creates MVC controllers, preferring one registered in the service locator under the controller
 * name. Otherwise the default factory resolves the type, and an unresolved type falls back to the
 * development controller when debugging is enabled or to the page-not-found controller otherwise.
 */
#region using

using System;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    public class CmsControllerFactory : DefaultControllerFactory
    {
        public override IController CreateController(RequestContext requestContext, string controllerName)
        {
            if (DependencyServiceLocator.Current.IsRegistered<IController>(controllerName))
            {
                return DependencyServiceLocator.Current.GetInstance<IController>(controllerName);
            }
            
            return base.CreateController(requestContext, controllerName);
        }

        protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
        {
            // A null type here means no controller type matched the requested name.
            controllerType = controllerType ?? 
                (requestContext.HttpContext.IsDebuggingEnabled ? typeof(DynamicDevController) : typeof(PageNotFoundController));
            
            return DependencyServiceLocator.Current.GetInstance(controllerType) as IController;
        }
    }
}
