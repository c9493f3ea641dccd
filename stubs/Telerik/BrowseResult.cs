// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: one folder listing of the editor's file browser.
using System.Collections.Generic;

namespace Telerik.Web.Mvc.UI
{
    public class BrowseResult
    {
        public string[] ContentPaths { get; set; }

        public string Path { get; set; }

        public IEnumerable<DirectoryEntry> Directories { get; set; }

        public IEnumerable<FileEntry> Files { get; set; }
    }
}
