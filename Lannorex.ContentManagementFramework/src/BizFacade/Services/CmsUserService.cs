/*
 * Reads users through two locator-resolved commands, each given the context site through
 * SiteAwareEntityObjectMediator before it is configured: the members of a user group and the user
 * with an e-mail address. Both run through the base service's Find.
 */
#region using...

using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands.CmsUser;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис пользователей
	/// </summary>
	[ComVisible(false)]
	public class CmsUserService : CmsBusinessService<CmsUser>
	{
		/// <summary>
		/// Users of the group, within the context site.
		/// </summary>
		[ComVisible(false)]
		public virtual IEnumerable<CmsUser> GetForUserGroup(int? userGroupId)
		{
			var command = DependencyServiceLocator.Current.GetInstance<CmsUserGetByUserGroupCommand>();
			// The group id is passed on as given, null included.
			var parameter = new CmsUserGetByUserGroupCommandParameter { UserGroupId = userGroupId };
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			return Find(command);
		}

		/// <summary>
		/// The user with the e-mail within the context site, or null.
		/// </summary>
		[ComVisible(false)]
		public virtual CmsUser GetByEmail(string email)
		{
			// A null or empty e-mail returns null before any command is resolved.
			if (string.IsNullOrEmpty(email))
			{
				return null;
			}
			var command = DependencyServiceLocator.Current.GetInstance<CmsUserGetByEmailCommand>();
			var parameter = new CmsUserGetByEmailCommandParameter { Email = email };
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			// FirstOrDefault gives null when nothing matches and only the first hit when several
			// users share the e-mail.
			return Find(command).FirstOrDefault();
		}
	}
}
