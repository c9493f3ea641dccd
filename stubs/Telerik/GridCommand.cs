// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: the page and sort order a grid asks for.
using System.Collections.Generic;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    [ModelBinder(typeof(GridCommandModelBinder))]
    public class GridCommand
    {
        public GridCommand()
        {
            Page = 1;
            SortDescriptors = new List<SortDescriptor>();
        }

        /// <summary>
        /// 1-based page number.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Rows per page; 0 when the grid sent none.
        /// </summary>
        public int PageSize { get; set; }

        public IList<SortDescriptor> SortDescriptors { get; private set; }
    }
}
