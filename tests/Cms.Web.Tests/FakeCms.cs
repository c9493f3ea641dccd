/*
 * Replaces the global DependencyServiceLocator with a new Unity-backed locator holding a fixed
 * ICmsContext and IMembershipService. Code under test that resolves either of them then sees the
 * given user and his groups. Each SignIn discards the previous locator, so it must come before the
 * filters run and it affects every later resolution in the process. Only the context properties
 * and group checks hold data. The other membership members, and MapPath, throw
 * NotSupportedException, so a test that reaches them fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.UnityLocator;
using Unity;

namespace Cms.Web.Tests
{
    /// <summary>
    /// Puts a signed-in user (or an anonymous one) and the groups of each login in the service
    /// locator, as the CMS context and membership service would give them.
    /// </summary>
    public static class FakeCms
    {
        /// <summary>
        /// Groups are kept as given; with none, IsUserInGroup is false for every group. The
        /// membership keeps user.LoginName, so a user with a null LoginName reads that property
        /// here as null.
        /// </summary>
        public static void SignIn(CmsUser user, params string[] groups)
        {
            var locator = new UnityServiceLocatorWithLazy(new UnityContainer());
            DependencyServiceLocator.Current = locator;
            locator.Register<ICmsContext>(new Context { ContextUser = user });
            locator.Register<IMembershipService>(new Membership { Groups = groups, LoginName = user.LoginName });
        }

        private class Context : ICmsContext
        {
            public CmsUser ContextUser { get; set; }
            public CmsSite ContextSite { get; set; }
            public CmsPage ContextPage { get; set; }
            /// <summary>
            /// Returns a new empty Hashtable on every read, so anything stored through it is gone
            /// on the next read.
            /// </summary>
            public IDictionary ContextItems { get { return new Hashtable(); } }
            /// <summary>
            /// Always true: these fakes serve admin-area filters only.
            /// </summary>
            public bool IsInAdministrationArea { get { return true; } }
            public bool UseBuiltInFlow { get; set; }
            public string MapPath(string path) { throw new NotSupportedException(); }
        }

        private class Membership : IMembershipService
        {
            public string LoginName;
            public string[] Groups;

            public bool IsUserInGroup(string userName, string userGroupName)
            {
                // Both the login name and the group name must match exactly. For example, "ann"
                // asking for "administration access" is false when the group was given as
                // "Administration access".
                return userName == LoginName && Groups.Contains(userGroupName);
            }

            /// <summary>
            /// From here on, every membership member throws NotSupportedException.
            /// </summary>
            public int MinPasswordLenght { get { throw new NotSupportedException(); } }
            public string PasswordRegex { get { throw new NotSupportedException(); } }
            public int PasswordHistoryDepth { get { throw new NotSupportedException(); } }
            public CmsUser CreateUser(string loginName, string userEmail, string userName, bool isSystem, SiteAwareCategory category, string lastname, string password, bool isSendEmail, string locale) { throw new NotSupportedException(); }
            public void UpdateUser(CmsUser user, bool isSendEmail) { throw new NotSupportedException(); }
            public void UpdateUser(CmsUser user, string newPassword, bool isSendEmail) { throw new NotSupportedException(); }
            public void DeleteUser(CmsUser user) { throw new NotSupportedException(); }
            public bool ValidateUser(string loginName, string password) { throw new NotSupportedException(); }
            public void ResetUserPassword() { throw new NotSupportedException(); }
            public CmsUserGroup CreateUserGroup(string groupName, bool isSystem, SiteAwareCategory category) { throw new NotSupportedException(); }
            public void UpdateUserGroup(CmsUserGroup userGroup) { throw new NotSupportedException(); }
            public void DeleteUserGroup(CmsUserGroup userGroup) { throw new NotSupportedException(); }
            public void AssignToGroups(CmsUser user, IEnumerable<CmsUserGroup> userGroups) { throw new NotSupportedException(); }
            public void RemoveFromGroups(CmsUser user, IEnumerable<CmsUserGroup> userGroups) { throw new NotSupportedException(); }
            public IEnumerable<CmsUserGroup> GetUserGroups(CmsUser user) { throw new NotSupportedException(); }
            public IEnumerable<CmsUserGroup> GetAllUserGroups() { throw new NotSupportedException(); }
        }
    }
}
