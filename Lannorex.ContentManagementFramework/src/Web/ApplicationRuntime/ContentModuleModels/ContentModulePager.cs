using System;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
    /// <summary>
    /// Paging of a source: page size, the query string key of the page number and how many page
    /// links the pager shows at once.
    /// </summary>
    [Serializable]
    public class ContentModulePager
    {
        public bool Enabled { get; set; }

        public int PageSize { get; set; }

        public string PageKey { get; set; }

        public int VisibleLinkCount { get; set; }
    }
}
