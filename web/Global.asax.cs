namespace Lannorex.Web
{
	using System.Web;
	using System.Web.Hosting;
	using System.Web.Mvc;
	using System.Web.Routing;

	using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
	using Lannorex.ContentManagementFramework.Web.StartUp;
	using Lannorex.DomainFramework.Common.Locator;
	using Lannorex.DomainFramework.UnityLocator;

	using Unity;

	/// <summary>
	/// The program's start: sets the service locator, initialises the CMS and maps the public pages.
	/// </summary>
	public class CmsApplication : HttpApplication
	{
		/// <summary>
		/// Name of the front-end area of the public site.
		/// </summary>
		public const string FrontEndArea = "FrontEnd";

		/// <summary>
		/// Area in which CmsMvcPageControlFactory renders content modules.
		/// </summary>
		public const string ContentModuleArea = "CMS::ContentModuleArea";

		/// <summary>
		/// Runs once when the application starts.
		/// </summary>
		protected void Application_Start()
		{
			HostingEnvironment.RegisterVirtualPathProvider(new CaseInsensitiveVirtualPathProvider());
			Start(GlobalFilters.Filters, RouteTable.Routes);
		}

		/// <summary>
		/// Sets DependencyServiceLocator.Current to the Unity locator and initialises the CMS.
		/// </summary>
		/// <param name="filters">Global filters</param>
		/// <param name="routes">Route table</param>
		public static void Start(GlobalFilterCollection filters, RouteCollection routes)
		{
			DependencyServiceLocator.Current = new UnityServiceLocatorWithLazy(new UnityContainer());

			CmsPolicy.Init(new CmsPolicyOptions { Filters = filters, Routes = routes, FrontEndArea = FrontEndArea });

			// content modules, rendered by CmsMvcPageControlFactory with RenderAction in their own area
			new AreaRegistrationContext(ContentModuleArea, routes).MapRoute(
				ContentModuleArea, "CmsContentModule/{action}", new { controller = "CmsContentModule" },
				new[] { typeof(CmsContentModuleController).Namespace });

			// public pages by their URL
			routes.Add(new CmsRoute());

			// any other URL, of any length: an unknown controller is answered by CmsControllerFactory's 404 controller
			routes.MapRoute("Default", "{controller}/{action}/{id}/{*rest}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });

			// the same route in the front-end area, where CmsMvcPageControlFactory renders action controls with RenderAction
			new AreaRegistrationContext(FrontEndArea, routes).MapRoute(
				FrontEndArea, "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
		}
	}
}
