using System.IO;
using System.Web.Mvc;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Renders views of a controller to text, e.g. for e-mail bodies.
    /// </summary>
    public static class ControllerViewExtensions
    {
        /// <summary>
        /// Renders the partial view named after the current action with the model and returns
        /// the markup.
        /// </summary>
        public static string RenderPartialViewToString(this Controller controller, object model)
        {
            Guard.ArgumentNotNull(controller, "controller");

            var viewName = controller.ControllerContext.RouteData.GetRequiredString("action");
            var result = ViewEngines.Engines.FindPartialView(controller.ControllerContext, viewName);
            if (result.View == null)
            {
                throw new FileNotFoundException("Partial view not found: " + viewName + " (searched: " + string.Join(", ", result.SearchedLocations) + ")");
            }

            controller.ViewData.Model = model;
            using (var writer = new StringWriter())
            {
                var context = new ViewContext(controller.ControllerContext, result.View, controller.ViewData, controller.TempData, writer);
                result.View.Render(context, writer);
                result.ViewEngine.ReleaseView(controller.ControllerContext, result.View);
                return writer.ToString();
            }
        }
    }
}
