using System.Configuration;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent.Configuration
{
	/// <summary>
	/// Reads the page presenters from the configuration section "cmsPagePresenters":
	/// &lt;cmsPagePresenters&gt;&lt;presenters&gt;&lt;add pageId="12" type="..." /&gt;&lt;/presenters&gt;&lt;/cmsPagePresenters&gt;
	/// </summary>
	public static class CmsPagePresenterConfigurationManager
	{
		public const string SectionName = "cmsPagePresenters";

		/// <summary>
		/// The section, or null when the configuration has none.
		/// </summary>
		public static CmsPagePresentersSection PagePresenters
		{
			get { return ConfigurationManager.GetSection(SectionName) as CmsPagePresentersSection; }
		}
	}
}
