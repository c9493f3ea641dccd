using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Special;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// A search query and what it found.
	/// </summary>
	public class CmsAdminSearchModel
	{
		public string SearchQuery { get; set; }

		public IEnumerable<CmsAdminSearchResult> Results { get; set; }
	}
}
