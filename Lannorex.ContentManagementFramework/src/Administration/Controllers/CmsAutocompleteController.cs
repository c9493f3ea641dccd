/*
 * Feeds admin autocomplete with controller names and their page-control action names as JSON. The
 * names come from a static cache built on first use. A manager instance is created once, and
 * extensions are loaded into it to fill its imported controller list. Each imported controller
 * type is then scanned by reflection for methods that carry ActionForPageControlAttribute.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.SystemFacade.Common;
using Lannorex.DomainFramework.Common;
using Lannorex.ContentManagementFramework.Domain.Special;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    public class CmsAutocompleteController : CmsAdminController
    {
        public ActionResult Controllers()
        {
            return Json(AutocompleteListsManager.Controllers);
        }
        public ActionResult Actions(string controllerName)
        {
            return Json(AutocompleteListsManager.GetActions(controllerName));
        }
    }

    class AutocompleteListsManager
    {

        private static AutocompleteListsManager _facade;
        private static System.Collections.Concurrent.ConcurrentDictionary<string, List<string>> _controllers;

        /// <summary>
        /// MEF import of every exported Controller; it is filled when the extensions are loaded
        /// into the manager instance.
        /// </summary>
        [System.ComponentModel.Composition.ImportMany(typeof(System.Web.Mvc.Controller))]
        protected System.Collections.Generic.IEnumerable<System.Web.Mvc.Controller> AllControllers { get; set; }
        public static IEnumerable<string> Controllers
        {
            get
            {
                InitControllers();
                // Without controllers imported from extensions the cache stays null: no names.
                return _controllers != null ? _controllers.Keys : (IEnumerable<string>)new List<string>();
            }
        }

        public static IEnumerable<string> GetActions(string name)
        {
            InitControllers();
            // An unknown controller name, or none imported, gives an empty list, not an error.
            return _controllers != null && _controllers.ContainsKey(name) ? _controllers[name] : new List<string>();
        }

        private static void InitControllers()
        {
            if (_controllers == null)
            {
                InitFacade();

                System.Collections.Concurrent.ConcurrentDictionary<string, List<string>> ret = new System.Collections.Concurrent.ConcurrentDictionary<string, List<string>>();

                // If the import produced nothing, _controllers stays null and the scan runs again
                // on the next call, but the extensions are not loaded again because _facade is
                // already set.
                if (_facade.AllControllers != null)
                {
                    foreach (var controller in _facade.AllControllers)
                    {
                        var list = new List<string>();
                        var type = controller.GetType();
                        // The key drops every occurrence of Controller, so NewsController becomes
                        // News.
                        string key = type.Name.Replace("Controller", "");
                        foreach (var method in type.GetMethods())
                        {
                            // Inherited attributes count as well, and an overloaded action adds
                            // its name once for each overload.
                            if (method.GetCustomAttributes(typeof(ActionForPageControlAttribute), true).Length > 0)
                            {
                                list.Add(method.Name);
                            }
                        }
                        // When two controller types give the same key, only the last one scanned
                        // is kept.
                        ret.AddOrUpdate(key, s => list, (s, l) => list);
                    }

                    // The cache is assigned only after every controller has been scanned, so
                    // readers never see a half-built dictionary.
                    _controllers = ret;
                }
            }
        }

        private static void InitFacade()
        {
            if (_facade == null)
            {
                _facade = new AutocompleteListsManager();
                CmsExtensionManager.LoadExtensions(_facade);
            }
        }

    }

}
