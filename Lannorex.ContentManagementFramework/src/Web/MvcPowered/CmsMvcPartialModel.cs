/*
 * Holds plain settable strings naming a partial view, its administration view, a controller and
 * action, a model type and a caption; it can be serialized and is hidden from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    [Serializable]
    [ComVisible(false)]
    public class CmsMvcPartialModel
    {
        [ComVisible(false)]
        public string PartialViewName { get; set; }

        [ComVisible(false)]
        public string PartialAdministrationViewName { get; set; }

        [ComVisible(false)]
        public string ActionController { get; set; }

        [ComVisible(false)]
        public string ActionName { get; set; }

        /// <summary>
        /// The model type is stored as a name string, not a Type object.
        /// </summary>
        [ComVisible(false)]
        public string PartialModelType { get; set; }

        [ComVisible(false)]
        public string Caption { get; set; }
    }
}
