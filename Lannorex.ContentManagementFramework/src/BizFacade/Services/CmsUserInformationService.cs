#region using...

using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис сведений о пользователях: пользователь вместе с его группами
	/// </summary>
	[ComVisible(false)]
	public class CmsUserInformationService : CmsBusinessService<CmsUserInformation>
	{
		/// <summary>
		/// The user with his groups (cms_sp_GetUserAndUserGroups). The lookup is limited to the
		/// context site unless <paramref name="isAnySite"/> is set; the context itself uses the
		/// latter while it resolves the signed-in user, before the site is known.
		/// </summary>
		[ComVisible(false)]
		public virtual CmsUserInformation GetUserInformationByLoginName(string loginName, bool isAnySite = false)
		{
			Guard.ArgumentNotEmpty(loginName, "loginName");
			var command = DependencyServiceLocator.Current.GetInstance<CmsUserGetInformationCommand>();
			var parameter = new CmsUserGetInformationCommandParameter { LoginName = loginName };
			if (!isAnySite)
			{
				SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			}
			command.ConfigureCommand(parameter);
			return FindOne(command);
		}

		/// <summary>
		/// The user with his groups, by user id (cms_sp_GetUserForManagement); null when not found.
		/// </summary>
		[ComVisible(false)]
		public virtual CmsUserInformation GetUserInformationForManagement(int id)
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsUserInformationForManagementCommand>();
			var parameter = new CmsUserInformationForManagementCommandParameter { Id = id };
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			return Find(command).FirstOrDefault();
		}

		/// <summary>
		/// One page of the users of the context site (cms_sp_GetUsersForManagement); each item
		/// carries the total count for paging.
		/// </summary>
		[ComVisible(false)]
		public virtual IEnumerable<CmsUserInformation> GetAllUserInformationForManagement(int currentPage, int pageCapacity, string sortField = null, string sortDirection = null)
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsUserInformationForManagementCommand>();
			var parameter = new CmsUserInformationForManagementCommandParameter
				{
					CurrentPage = currentPage,
					PageCapacity = pageCapacity,
					SortField = sortField,
					SortDirection = sortDirection
				};
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			return Find(command);
		}

		/// <summary>
		/// Stores a new user (cms_sp_CreateUser) in the place his site category names, gives him
		/// the new id and adds him to the groups the information carries.
		/// </summary>
		[ComVisible(false)]
		public virtual void CreateUser(CmsUserInformation userInformation)
		{
			Guard.ArgumentNotNull(userInformation, "userInformation");
			Guard.ArgumentNotNull(userInformation.LoggedInUser, "userInformation.LoggedInUser");

			CmsUser user = userInformation.LoggedInUser;
			SiteAwareEntityObjectMediator.SetSiteEntityByCategory(user, user.SiteCategory);
			var parameter = CreateParameter(user);
			parameter.Id = 0;
			parameter.IsInitial = userInformation.IsInitial;
			ExecuteCreateUpdate(parameter);
			user.Id = parameter.Id;

			if (userInformation.LoggedInUserGroups != null && userInformation.LoggedInUserGroups.Any())
			{
				AssignToGroups(user.Id, userInformation.LoggedInUserGroups);
			}
		}

		/// <summary>
		/// Stores the changed user (cms_sp_UpdateUser).
		/// </summary>
		[ComVisible(false)]
		public virtual void UpdateUser(CmsUser user)
		{
			Guard.ArgumentNotNull(user, "user");
			var parameter = CreateParameter(user);
			parameter.IsInitial = user.HasInitialPassword;
			ExecuteCreateUpdate(parameter);
		}

		/// <summary>
		/// Adds the user to the groups (cms_sp_UserAssignGroups).
		/// </summary>
		[ComVisible(false)]
		public virtual void AssignToGroups(int userId, IEnumerable<CmsUserGroup> userGroups)
		{
			ExecuteGroups(userId, userGroups, false);
		}

		/// <summary>
		/// Takes the user out of the groups (cms_sp_UserRemoveGroups).
		/// </summary>
		[ComVisible(false)]
		public virtual void RemoveFromGroups(int userId, IEnumerable<CmsUserGroup> userGroups)
		{
			ExecuteGroups(userId, userGroups, true);
		}

		private void ExecuteGroups(int userId, IEnumerable<CmsUserGroup> userGroups, bool isForRemove)
		{
			Guard.ArgumentNotNull(userGroups, "userGroups");
			var command = DependencyServiceLocator.Current.GetInstance<CmsUserAssignToGroupsCommand>();
			command.ConfigureCommand(new CmsUserAssignToGroupsCommandParameter
				{
					UserId = userId,
					UserGroupIds = userGroups.Select(p => p.Id).ToList(),
					IsForRemove = isForRemove
				});
			Execute(command);
		}

		private void ExecuteCreateUpdate(CmsCreateUpdateUserCommandParameter parameter)
		{
			TrackingEntityObjectMediator.TrackEntity(parameter);
			var command = DependencyServiceLocator.Current.GetInstance<CmsCreateUpdateUserCommand>();
			command.ConfigureCommand(parameter);
			Execute(command);
		}

		private static CmsCreateUpdateUserCommandParameter CreateParameter(CmsUser user)
		{
			return new CmsCreateUpdateUserCommandParameter
				{
					Id = user.Id,
					SiteId = user.SiteId,
					SiteGroupId = user.SiteGroupId,
					LoginName = user.LoginName,
					UserEmail = user.UserEmail,
					Firstname = user.Firstname,
					Lastname = user.Lastname,
					PasswordHash = user.PasswordHash,
					PasswordSalt = user.PasswordSalt,
					IsSystem = user.IsSystem,
					IsEnabled = user.IsEnabled,
					Locale = user.Locale,
					CreatedBy = user.CreatedBy,
					DateCreated = user.DateCreated
				};
		}
	}
}
