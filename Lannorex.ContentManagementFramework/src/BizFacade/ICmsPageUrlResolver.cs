using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    /// <summary>
    /// Gives the address under which a page is reached.
    /// </summary>
    public interface ICmsPageUrlResolver
    {
        /// <summary>
        /// The page's address, or null when it has none.
        /// </summary>
        string GetUrl(CmsPage page);
    }
}
