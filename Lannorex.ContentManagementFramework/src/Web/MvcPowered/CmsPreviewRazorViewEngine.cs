using System.Runtime.InteropServices;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Renders a page preview like CmsRazorViewEngine, through the shared _CmsDefault view with
	/// the template as master, but without caching, so unsaved changes always show.
	/// </summary>
	[ComVisible(false)]
	public class CmsPreviewRazorViewEngine : CmsRazorViewEngine
	{
		private static readonly CmsPreviewRazorViewEngine _instance = new CmsPreviewRazorViewEngine();

		[ComVisible(false)]
		public static new CmsPreviewRazorViewEngine GetInstance()
		{
			return _instance;
		}

		public CmsPreviewRazorViewEngine()
		{
			ViewLocationCache = DefaultViewLocationCache.Null;
		}

		[ComVisible(false)]
		public override ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
		{
			return base.FindView(controllerContext, viewName, masterName, false);
		}
	}
}
