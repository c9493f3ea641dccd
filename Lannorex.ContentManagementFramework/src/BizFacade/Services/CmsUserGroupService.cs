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
		/// <summary>
		/// Stores a new group in the place its site category names (the context site, its site group or all).
		/// </summary>
		[ComVisible(false)]
		public override void Add(CmsUserGroup entityObject)
		{
			SiteAwareEntityObjectMediator.SetSiteEntityByCategory(entityObject, entityObject.SiteCategory);
			base.Add(entityObject);
		}
	}
}
