/*
 * Describes one quick-task entry for an admin panel as three strings: a logo reference, a display
 * name and the URL its action points to.
 */
using System;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
    [Serializable]
    [ComVisible(false)]
    public class CmsQuickTaskPanelModel
    {
      [ComVisible(false)]
      public string TaskLogo { [ComVisible(false)]get; [ComVisible(false)]set; }
      [ComVisible(false)]
      public string TaskName { [ComVisible(false)]get; [ComVisible(false)]set; }
      [ComVisible(false)]
      public string TaskActionUrl { [ComVisible(false)]get; [ComVisible(false)]set; }
    }
}
