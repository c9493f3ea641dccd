/*
 * Wraps the static FormsAuthentication calls behind IFormsAuthenticationService, so callers depend
 * on the interface; DefaultUrl passes through the default URL from the forms configuration.
 */
using System.Web.Security;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Signs users in and out with the ASP.NET forms authentication cookie.
    /// </summary>
    public class FormsAuthenticationService : IFormsAuthenticationService
    {
        public string DefaultUrl
        {
            get { return FormsAuthentication.DefaultUrl; }
        }

        public void SignIn(string userName, bool createPersistentCookie)
        {
            // The guard rejects an empty user name before any cookie is set; a persistent cookie
            // outlives the browser session.
            Guard.ArgumentNotEmpty(userName, "userName");
            FormsAuthentication.SetAuthCookie(userName, createPersistentCookie);
        }

        public void SignOut()
        {
            FormsAuthentication.SignOut();
        }
    }
}
