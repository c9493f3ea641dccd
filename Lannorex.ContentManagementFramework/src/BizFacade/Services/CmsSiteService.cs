/*
 * Looks up sites through two locator-resolved commands: the sites a user may administer, and the
 * single site bound to a host name. Each method fills its command parameter, configures the
 * command and hands it to the base service's Find or FindOne.
 */
#region using...

using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис сайтов
	/// </summary>
	[ComVisible(false)]
	public class CmsSiteService : CmsBusinessService<CmsSite>
	{
		/// <summary>
		/// Sites the user may administer (cms_sp_SiteSelectForUser).
		/// </summary>
		[ComVisible(false)]
		public virtual IEnumerable<CmsSite> FindAvailableByUser(CmsUser user)
		{
			Guard.ArgumentNotNull(user, "user");
			var command = DependencyServiceLocator.Current.GetInstance<CmsSiteSelectForUserCommand>();
			// Only the user's Id reaches the command; no other field of the user plays a part in
			// the lookup.
			command.ConfigureCommand(new CmsSiteSelectForUserCommandParameter { UserId = user.Id });
			return Find(command);
		}

		/// <summary>
		/// The site bound to the host name, or null (cms_sp_SiteSelectForHostname).
		/// </summary>
		[ComVisible(false)]
		public virtual CmsSite FindByHostname(string hostname)
		{
			// A null or empty host name returns null before any command is resolved or run.
			if (string.IsNullOrEmpty(hostname))
			{
				return null;
			}
			var command = DependencyServiceLocator.Current.GetInstance<CmsSiteSelectForHostnameCommand>();
			command.ConfigureCommand(new CmsSiteSelectForHostnameCommandParameter { Hostname = hostname });
			return FindOne(command);
		}
	}
}
