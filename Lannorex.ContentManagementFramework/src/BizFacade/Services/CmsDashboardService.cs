using System.Runtime.InteropServices;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис панели управления сайта
	/// </summary>
	[ComVisible(false)]
	public class CmsDashboardService : CmsBusinessService<CmsDashboard>
	{
		/// <summary>
		/// Получить список всех панелей, доступных данному пользователю
		/// </summary>
		/// <param name="user">Пользователь, для которого запрашивается выборка</param>
		/// <returns></returns>
		[ComVisible(false)]
		public IEnumerable<CmsDashboard> FindByUser(CmsUser user)
		{
			// A null user throws when Id is read below; there is no guard.
			var command = DependencyServiceLocator.Current.GetInstance<CmsDashboardSelectForUserCommand>();
			var parameter = new CmsDashboardSelectForUserCommandParameter
			{
				UserId = user.Id
			};
			// The site is set on the parameter so only dashboards of the current site are selected
			// for the user.
			SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
			command.ConfigureCommand(parameter);
			return Find(command);
		}
	}
}
