#region using...

using System.Collections.Generic;
using System.Linq;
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
	/// Бизнес-сервис карты раздела администрирования
	/// </summary>
	[ComVisible(false)]
	public class CmsSiteAdminMapService : CmsBusinessService<CmsSiteAdminMap>
	{
		/// <summary>
		/// The map nodes the user may reach (cms_sp_SiteAdminMapSelectForUser).
		/// </summary>
		[ComVisible(false)]
		public virtual IEnumerable<CmsSiteAdminMap> FindAllForUser(CmsUser user)
		{
			Guard.ArgumentNotNull(user, "user");
			var command = DependencyServiceLocator.Current.GetInstance<CmsSiteAdminMapSelectForUserCommand>();
			command.ConfigureCommand(new CmsSiteAdminMapSelectForUserCommandParameter { UserId = user.Id });
			return Find(command);
		}

		/// <summary>
		/// The visible first-level nodes the user may reach: the items of the main menu.
		/// </summary>
		[ComVisible(false)]
		public virtual IEnumerable<CmsSiteAdminMap> GetFirstLevelNodes(CmsUser user)
		{
			return FindAllForUser(user).Where(p => p.Level == 1 && p.IsVisible).ToList();
		}
	}
}
