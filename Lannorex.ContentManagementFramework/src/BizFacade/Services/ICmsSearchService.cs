#region using...

using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Special;

#endregion

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
	/// <summary>
	/// Search in one area of the administration (pages, media ...).
	/// </summary>
	public interface ICmsSearchService
	{
		/// <summary>
		/// The hits of the query in the area.
		/// </summary>
		IEnumerable<CmsAdminSearchResult> Search(string searchQuery);
	}
}
