/*
 * Serves the administration dashboard page through a single action that renders its view without a
 * model.
 */
using System;
using System.Web.Mvc;

using Lannorex.ContentManagementFramework.Administration.Models;


namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsDashboardManagementController : CmsAdminController
    {
        // GET: /CmsDashboardManagement/

        [System.Runtime.InteropServices.ComVisible(false)]
        public ActionResult Index()
        {
            // With no name given, MVC looks up the view named after the action, Index, in this
            // controller's view folders.
            return View();
        }

    }
}
