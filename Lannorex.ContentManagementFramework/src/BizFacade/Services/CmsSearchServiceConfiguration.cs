#region using...

using System.Runtime.InteropServices;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Registers the search areas of the administration by name.
	/// </summary>
	[ComVisible(false)]
	public static class CmsSearchServiceConfiguration
	{
		/// <summary>
		/// Registers the service under the area name, by which the search controller resolves it.
		/// </summary>
		public static void RegisterSearchArea(string areaName, ICmsSearchService service)
		{
			Guard.ArgumentNotEmpty(areaName, "areaName");
			Guard.ArgumentNotNull(service, "service");
			DependencyServiceLocator.Current.Register<ICmsSearchService>(areaName, service);
		}
	}
}
