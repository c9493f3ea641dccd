// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: the typed rows a grid action hands to the grid.
using System.Collections.Generic;

namespace Telerik.Web.Mvc
{
    public class GridModel<T> : GridModel
    {
        public new IEnumerable<T> Data
        {
            get { return (IEnumerable<T>)base.Data; }
            set { base.Data = value; }
        }
    }
}
