using System;
using System.Web.Mvc;
using System.ComponentModel.Composition;

namespace Lannorex.ContentManagementFramework.Administration.Controls
{
    /// <summary>
    /// A special Attribute to specify actions for page controls selection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    public class ControllerForPageControlAttribute : ExportAttribute
    {
        /// <summary>
        /// Exports the marked controller under the contract type Controller so MEF can find it.
        /// </summary>
        public ControllerForPageControlAttribute()
            : base(typeof(Controller))
        {
        }
    }
}
