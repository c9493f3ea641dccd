// Stand-in for Telerik.Web.Mvc (not served here), written from 002's callers: the base of the rich editor's file browser.
using System.Web.Mvc;

namespace Telerik.Web.Mvc.UI
{
    /// <summary>
    /// The editor asks Browse for a folder listing (JSON BrowseResult) and Thumbnail for a
    /// file's preview image; a derived controller says where the files come from.
    /// </summary>
    public abstract class EditorFileBrowserController : Controller
    {
        public abstract string[] ContentPaths { get; }

        public abstract JsonResult Browse(string path);

        public abstract ActionResult Thumbnail(string path);
    }
}
