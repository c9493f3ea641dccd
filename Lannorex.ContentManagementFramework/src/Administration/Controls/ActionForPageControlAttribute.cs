using System;

namespace Lannorex.ContentManagementFramework.Administration.Controls
{
    /// <summary>
    /// A special Attribute to specify Action for Page controls selection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple=false)]
    public class ActionForPageControlAttribute : Attribute
    {
    }
}
