using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Administration.Logic
{
	/// <summary>
	/// The file tree templates pick their layout file from: the site's Views folder, where the
	/// Razor layouts live. A file's URL is "~" + its RootDirectory + "/" + its Name.
	/// </summary>
	public class CmsTemplateFileViewProvider : BaseFileViewProvider<CmsTemplate>
	{
		/// <summary>
		/// Physical path of "~/Views", mapped on each read (a request is needed to map it).
		/// </summary>
		public override string PhisicalPath
		{
			get { return DependencyServiceLocator.Current.GetInstance<IMapPath>().MapPath("~/Views"); }
		}

		/// <summary>
		/// Name of the root folder, so that RootDirectory paths start with "/Views".
		/// </summary>
		public override string CmsFileItemName
		{
			get { return "Views"; }
		}
	}
}
