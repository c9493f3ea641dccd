using System.Configuration;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent.Configuration
{
	/// <summary>
	/// The presenter entries of the section, one per public page id.
	/// </summary>
	public class CmsPagePresenterElementCollection : ConfigurationElementCollection
	{
		protected override ConfigurationElement CreateNewElement()
		{
			return new CmsPagePresenterElement();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			return ((CmsPagePresenterElement)element).PageId;
		}
	}
}
