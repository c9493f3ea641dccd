using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The search box: the query and the areas to search ("All" stands for every area and is
	/// itself no area).
	/// </summary>
	public class CmsAdminSearchSnippetModel
	{
		public string SearchQuery { get; set; }

		public IList<string> SearchAreas { get; set; }

		public CmsAdminSearchSnippetModel()
		{
			SearchAreas = new List<string> { "All", "Pages", "Media" };
		}
	}
}
