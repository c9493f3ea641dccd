using System.Collections;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework
{
    /// <summary>
    /// The site, user and page of the current request, with the request's item store.
    /// </summary>
    public interface ICmsContext
    {
        /// <summary>
        /// The signed-in user, or an anonymous user.
        /// </summary>
        CmsUser ContextUser { get; }

        /// <summary>
        /// The site the request works on.
        /// </summary>
        CmsSite ContextSite { get; set; }

        /// <summary>
        /// The page the request shows, if any.
        /// </summary>
        CmsPage ContextPage { get; set; }

        /// <summary>
        /// Items kept for the length of the request.
        /// </summary>
        IDictionary ContextItems { get; }

        /// <summary>
        /// True when the request is for the administration area.
        /// </summary>
        bool IsInAdministrationArea { get; }

        /// <summary>
        /// When true, services handle the metas of complex entities themselves.
        /// </summary>
        bool UseBuiltInFlow { get; set; }

        /// <summary>
        /// Maps a virtual path to a physical one.
        /// </summary>
        string MapPath(string path);
    }
}
