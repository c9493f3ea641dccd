using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent
{
    /// <summary>
    /// Entity details present strategy class
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    /// <typeparam name="TKey"></typeparam>
    [ComVisible(false)]
    public class EntityDetailsPresentStrategy<TEntity, TKey> : DefaultPagePresentStrategy
    {
        [ComVisible(false)]
        public override void Init(CmsPage page)
        {
            // Only delegates to the base; TEntity and TKey take no part yet, so this behaves like
            // the default strategy.
            base.Init(page);
        }
    }
}
