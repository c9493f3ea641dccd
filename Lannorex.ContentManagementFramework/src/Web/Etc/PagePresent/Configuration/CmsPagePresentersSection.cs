using System.Configuration;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent.Configuration
{
	/// <summary>
	/// Configuration section mapping public page ids to their IPagePresentStrategy types.
	/// </summary>
	public class CmsPagePresentersSection : ConfigurationSection
	{
		[ConfigurationProperty("presenters", IsDefaultCollection = false)]
		[ConfigurationCollection(typeof(CmsPagePresenterElementCollection))]
		public CmsPagePresenterElementCollection Presenters
		{
			get { return (CmsPagePresenterElementCollection)this["presenters"]; }
		}
	}
}
