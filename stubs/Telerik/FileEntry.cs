// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: one file in a BrowseResult.

namespace Telerik.Web.Mvc.UI
{
    public class FileEntry
    {
        public string Name { get; set; }

        public long Size { get; set; }
    }
}
