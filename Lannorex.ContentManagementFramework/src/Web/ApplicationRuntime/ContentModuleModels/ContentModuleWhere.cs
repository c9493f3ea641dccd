using System;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
    /// <summary>
    /// Filter of a source: field ParameterName must equal the value named by Value, read as Type
    /// says (the constant itself, a query string key, a session key or a route value name).
    /// </summary>
    [Serializable]
    public class ContentModuleWhere
    {
        public WhereType Type { get; set; }

        public string ParameterName { get; set; }

        public string Value { get; set; }
    }
}
