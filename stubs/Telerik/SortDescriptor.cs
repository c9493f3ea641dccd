// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: one sort column of a GridCommand.
using System.ComponentModel;

namespace Telerik.Web.Mvc
{
    public class SortDescriptor
    {
        public string Member { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }
}
