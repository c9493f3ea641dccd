// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: one folder in a BrowseResult.

namespace Telerik.Web.Mvc.UI
{
    public class DirectoryEntry
    {
        public string Name { get; set; }
    }
}
