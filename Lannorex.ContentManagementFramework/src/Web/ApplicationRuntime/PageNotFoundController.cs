namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Answers requests for which no controller exists: every action renders the 404 page.
    /// </summary>
    public class PageNotFoundController : PageNotFoundHandledController
    {
    }
}
