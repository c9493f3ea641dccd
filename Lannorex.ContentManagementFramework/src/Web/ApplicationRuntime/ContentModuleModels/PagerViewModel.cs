using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
    /// <summary>
    /// The pager a content module template renders: page links before and after the current
    /// page, previous/next group links, and the URL to append "Key=number" to.
    /// </summary>
    public class PagerViewModel
    {
        public string Key { get; set; }

        public string Url { get; set; }

        public bool ShowPager { get; set; }

        public PagerItemModel PrevLink { get; set; }

        public PagerItemModel NextLink { get; set; }

        public PagerItemModel CurrentPage { get; set; }

        public List<PagerItemModel> BeforeCurrentPages { get; set; }

        public List<PagerItemModel> AfterCurrentPages { get; set; }
    }
}
