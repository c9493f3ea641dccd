/*
 * Holds one sitemap entry's title, URL and selection state.
 */
namespace Lannorex.ContentManagementFramework.Administration.Models
{
	public class CmsAdminSitemapModel
	{
		public string Title { get; set; }

		public string Url { get; set; }

		public bool IsSelected { get; set; }
	}
}
