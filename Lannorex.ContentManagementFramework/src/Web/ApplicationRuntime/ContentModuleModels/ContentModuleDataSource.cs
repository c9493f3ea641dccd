using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
    /// <summary>
    /// One source of a content module: the items of a content type, filtered, sorted, joined and
    /// paged, given to the template under Name.
    /// </summary>
    [Serializable]
    public class ContentModuleDataSource
    {
        public string Name { get; set; }

        public int ContentTypeId { get; set; }

        public string OrderField { get; set; }

        public bool Desc { get; set; }

        public ContentModuleWhere Where { get; set; }

        public List<ContentModuleJoin> Joins { get; set; }

        public ContentModulePager Pager { get; set; }

        public ContentModuleDataSource()
        {
            Where = new ContentModuleWhere();
            Joins = new List<ContentModuleJoin>();
        }
    }
}
