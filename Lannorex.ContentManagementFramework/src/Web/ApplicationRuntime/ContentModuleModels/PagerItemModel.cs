/*
 * Holds a single integer index describing one pager item.
 */
namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
    public class PagerItemModel
    {
        public int Index { get; set; }
    }
}
