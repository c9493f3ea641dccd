using System.Configuration;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent.Configuration
{
	/// <summary>
	/// One entry: the public page id and the type name of its present strategy.
	/// </summary>
	public class CmsPagePresenterElement : ConfigurationElement
	{
		[ConfigurationProperty("pageId", IsRequired = true, IsKey = true)]
		public int PageId
		{
			get { return (int)this["pageId"]; }
		}

		[ConfigurationProperty("type", IsRequired = true)]
		public string Type
		{
			get { return (string)this["type"]; }
		}
	}
}
