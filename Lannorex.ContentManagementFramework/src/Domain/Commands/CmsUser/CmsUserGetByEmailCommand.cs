/*
 * Builds a user lookup's cache key from site group, site and email. The email goes in exactly as
 * given, so the same address written with different letter case gives a different key.
 */
#region

using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.Domain.Commands.CmsUser
{
    /// <summary>
    /// Looks up a user by email inside a site group and site.
    /// </summary>
    public abstract class CmsUserGetByEmailCommand
        : BaseEntityParameterCommand<ContentManagementFramework.Domain.CmsUser, CmsUserGetByEmailCommandParameter>
    {
        #region Overrides of ObjectCommandBase

        public override string CacheKey
        {
            get {
                // Null site group or site become 0, so a null id and 0 share a key. A null Email
                // gives "Email_". Example: "SiteGroup_1;Site_0;Email_" for group 1, no site and no
                // email.
                return string.Format("SiteGroup_{0};Site_{1};Email_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.Email);
            }
        }

        public override string CommandName
        {
            get { return "CmsUserGetByEmailCommand"; }
        }

        #endregion
    }
}
