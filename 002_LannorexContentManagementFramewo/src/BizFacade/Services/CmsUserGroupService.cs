#region using...

using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Бизнес-сервис групп пользователей
	/// </summary>
	[ComVisible(false)]
	public class CmsUserGroupService : CmsBusinessService<CmsUserGroup>
	{
	}
}
