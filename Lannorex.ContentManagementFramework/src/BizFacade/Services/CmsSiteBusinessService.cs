#region using...

using System.Runtime.InteropServices;
using Lannorex.DomainFramework.Domain;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Base of the services whose entities belong to a site or a site group; the repositories'
	/// slicers narrow their queries to the context site.
	/// </summary>
	[ComVisible(false)]
	public abstract class CmsSiteBusinessService<T> : CmsBusinessService<T>
		where T : class, IEntityObject<int>, new()
	{
	}
}
