using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
    /// <summary>
    /// Settings of a content module page control: the content sources to read and the Mustache
    /// template that renders them.
    /// </summary>
    [Serializable]
    public class ContentModuleModel
    {
        public string Template { get; set; }

        public List<ContentModuleDataSource> Sources { get; set; }

        public ContentModuleModel()
        {
            Sources = new List<ContentModuleDataSource>();
        }
    }
}
