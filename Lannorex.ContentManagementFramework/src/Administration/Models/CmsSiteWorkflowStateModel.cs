/*
 * Holds active and expired counts for one workflow state, named by an integer code;
 * CmsSiteWorkflowPanelModel keeps these in its States list.
 */
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
  [ComVisible(false)]
  public class CmsSiteWorkflowStateModel
  {

    [ComVisible(false)]
    public int State { [ComVisible(false)]get; [ComVisible(false)]set; }
    [ComVisible(false)]
    public int ActiveCount { [ComVisible(false)]get; [ComVisible(false)]set; }
    [ComVisible(false)]
    public int ExpiredCount { [ComVisible(false)]get; [ComVisible(false)]set; }
  }
}
