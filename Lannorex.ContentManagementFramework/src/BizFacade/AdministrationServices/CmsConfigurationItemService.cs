#region using...

using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.AdministrationServices
{
	/// <summary>
	/// The entries of the configuration page of the administration.
	/// </summary>
	[ComVisible(false)]
	public class CmsConfigurationItemService
	{
		/// <summary>
		/// The configuration sections the site offers: the items defined by the framework, each
		/// with its title and management address.
		/// </summary>
		[ComVisible(false)]
		public virtual IEnumerable<CmsConfigurationItem> GetConfigurationItemsForSite(CmsSite site)
		{
			Guard.ArgumentNotNull(site, "site");
			return new CmsConfigurationItem[]
				{
					new CmsMetaFieldConfigurationItem(),
					new CmsDashboardConfigurationItem()
				};
		}
	}
}
