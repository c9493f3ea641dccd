// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: the rows a grid action hands to the grid.
using System.Collections;
using System.Collections.Generic;

namespace Telerik.Web.Mvc
{
    public class GridModel
    {
        /// <summary>
        /// The rows; GridActionAttribute pages and sorts them unless the action did it itself.
        /// </summary>
        public IEnumerable Data { get; set; }

        /// <summary>
        /// The number of rows in all pages; 0 lets GridActionAttribute count Data.
        /// </summary>
        public int Total { get; set; }
    }
}
