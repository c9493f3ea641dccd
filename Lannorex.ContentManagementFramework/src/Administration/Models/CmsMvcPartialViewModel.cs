/*
 * Adds a page ID and a template region ID to the inherited partial model; both are plain ints, so
 * an unset value reads as 0.
 */
using System;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
    [Serializable]
    [ComVisible(false)]
    public class CmsMvcPartialViewModel : CmsMvcPartialModel
    {
        [ComVisible(false)]
        public int PageId { [ComVisible(false)]get; [ComVisible(false)]set; }
        [ComVisible(false)]
        public int TemplateRegionId { [ComVisible(false)]get; [ComVisible(false)]set; }
    }
}
