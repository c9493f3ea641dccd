using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Used instead of the 404 controller while debugging is enabled: a request for a controller
    /// that does not exist renders the view named after the action, from the folder named after
    /// the controller, so views can be tried before their controller is written.
    /// </summary>
    public class DynamicDevController : PageNotFoundHandledController
    {
        protected override void HandleUnknownAction(string actionName)
        {
            var view = ViewEngines.Engines.FindView(ControllerContext, actionName, null);
            if (view.View != null)
            {
                View(view.View).ExecuteResult(ControllerContext);
            }
            else
            {
                base.HandleUnknownAction(actionName);
            }
        }
    }
}
