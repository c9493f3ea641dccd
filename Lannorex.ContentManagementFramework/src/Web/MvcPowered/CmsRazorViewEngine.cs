using System.Runtime.InteropServices;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// RazorViewEngine from CMS
	/// </summary>
	[ComVisible(false)]
	public class CmsRazorViewEngine : RazorViewEngine
	{
		private static readonly object _syncRoot = new object();

		private static volatile CmsRazorViewEngine _instance;

		/// <summary>
		/// Чтобы не было пересечений двух активных фабрик, делаем эту пловерочку.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public static CmsRazorViewEngine GetInstance()
		{
			// Double-checked locking; volatile keeps other threads from seeing a partly built
			// instance.
			if (_instance == null)
			{
				lock (_syncRoot)
				{
					if (_instance == null)
					{
						_instance = new CmsRazorViewEngine();
					}
				}
			}
			return _instance;
		}

		/// <summary>
		/// CMS Engine produce Runtime version of View
		/// </summary>
		/// <param name="controllerContext">see <see cref="ControllerContext"/></param>
		/// <param name="viewPath">Path to View on server</param>
		/// <param name="masterPath">Path to Master part</param>
		/// <returns>see <see cref="RazorView"/> as <see cref="IView"/></returns>
		protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
		{
			// The true flag runs _ViewStart files; no extra file extensions are passed.
			return new RazorView(controllerContext, viewPath, masterPath, true, null, null);
		}

		/// <summary>
		/// Find View on Server end create it with Runtime version
		/// </summary>
		/// <param name="controllerContext">see <see cref="ControllerContext"/></param>
		/// <param name="viewName">View Name</param>
		/// <param name="masterName">Master Name</param>
		/// <param name="useCache">Flag for using Cache to store View</param>
		/// <returns>see <see cref="ViewEngineResult"/></returns>
		[ComVisible(false)]
		public override ViewEngineResult FindView(ControllerContext controllerContext, string viewName, string masterName, bool useCache)
		{
			// The requested view name and cache flag are ignored; every page renders through the
			// shared _CmsDefault view with the given master.
			return new ViewEngineResult(CreateView(controllerContext, "~/Views/_CmsDefault.cshtml", masterName), this);
		}
	}
}
