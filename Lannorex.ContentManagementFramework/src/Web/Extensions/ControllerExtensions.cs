using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.Extensions
{
	/// <summary>
	/// CMS context helpers for controllers.
	/// </summary>
	public static class ControllerExtensions
	{
		/// <summary>
		/// The CMS page the current request is for (found by its URL), or null.
		/// </summary>
		public static CmsPage GetCmsContextPage(this Controller controller)
		{
			return DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextPage;
		}
	}
}
