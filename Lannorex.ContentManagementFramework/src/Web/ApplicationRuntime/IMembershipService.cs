/*
 * Gathers user and group management behind one interface: password policy values, creating,
 * updating and deleting users and groups, changing group membership and reading it back. Users and
 * groups are passed as Domain.CmsUser and Domain.CmsUserGroup objects, except in ValidateUser and
 * IsUserInGroup, which work from name strings.
 */
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Bases;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
	/// <summary>
	/// Defines methods for controlling users and groups.
	/// </summary>
	public interface IMembershipService
	{
		/// <summary>
		/// Password rules are exposed as read-only values, so callers can check them before
		/// CreateUser or UpdateUser.
		/// </summary>
		int MinPasswordLenght { get; }
		string PasswordRegex { get; }
		int PasswordHistoryDepth { get; }

		Domain.CmsUser CreateUser(string loginName, string userEmail, string userName, bool isSystem, SiteAwareCategory category, string lastname, string password, bool isSendEmail, string locale);
		void UpdateUser(Domain.CmsUser user, bool isSendEmail);
		/// <summary>
		/// This overload also takes a new password.
		/// </summary>
		void UpdateUser(Domain.CmsUser user, string newPassword, bool isSendEmail);
		void DeleteUser(Domain.CmsUser user);
		bool ValidateUser(string loginName, string password);
		void ResetUserPassword();

		Domain.CmsUserGroup CreateUserGroup(string groupName, bool isSystem, SiteAwareCategory category);
		void UpdateUserGroup(Domain.CmsUserGroup userGroup);
		void DeleteUserGroup(Domain.CmsUserGroup userGroup);

		/// <summary>
		/// Both membership methods take a batch of groups for one user.
		/// </summary>
		void AssignToGroups(Domain.CmsUser user, IEnumerable<Domain.CmsUserGroup> userGroups);
		void RemoveFromGroups(Domain.CmsUser user, IEnumerable<Domain.CmsUserGroup> userGroups);

		bool IsUserInGroup(string userName, string userGroupName);

		IEnumerable<Domain.CmsUserGroup> GetUserGroups(Domain.CmsUser user);
		IEnumerable<Domain.CmsUserGroup> GetAllUserGroups();
	}
}
