/*
 * Summarizes workflow counts for one site: active and expired totals, plus a per-state breakdown
 * held in States.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
  [ComVisible(false)]
  public class CmsSiteWorkflowPanelModel
  {
    [ComVisible(false)]
    public int? SiteId { [ComVisible(false)]get; [ComVisible(false)]set; }
    [ComVisible(false)]
    public string SiteName { [ComVisible(false)]get; [ComVisible(false)]set; }
    [ComVisible(false)]
    public int ActiveCount { [ComVisible(false)]get; [ComVisible(false)]set; }
    [ComVisible(false)]
    public int ExpiredCount { [ComVisible(false)]get; [ComVisible(false)]set; }
    /// <summary>
    /// States starts as null until a caller assigns a list, and nothing here checks that the
    /// per-state counts add up to the totals.
    /// </summary>
    [ComVisible(false)]
    public List<CmsSiteWorkflowStateModel> States { [ComVisible(false)]get; [ComVisible(false)]set; }
  }
}
