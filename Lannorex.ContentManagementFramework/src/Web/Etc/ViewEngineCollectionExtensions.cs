using System;
using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	/// <summary>
	/// View engine setup of the CMS.
	/// </summary>
	public static class ViewEngineCollectionExtensions
	{
		/// <summary>
		/// Adds two engines of type TEngine: for requests the condition accepts, one that looks
		/// for views under ~/Areas/{areaFolder}/Views (controller folder, then Shared); for all
		/// other requests, one with the engine's usual locations.
		/// </summary>
		public static void AddCustom<TEngine>(this ViewEngineCollection engines, Func<ControllerContext, bool> condition, string areaFolder)
			where TEngine : VirtualPathProviderViewEngine, new()
		{
			var custom = new TEngine();
			var locations = new[]
			{
				"~/Areas/" + areaFolder + "/Views/{1}/{0}.cshtml",
				"~/Areas/" + areaFolder + "/Views/Shared/{0}.cshtml"
			};
			custom.ViewLocationFormats = custom.MasterLocationFormats = custom.PartialViewLocationFormats = locations;
			custom.AreaViewLocationFormats = custom.AreaMasterLocationFormats = custom.AreaPartialViewLocationFormats = locations;

			engines.Add(new ConditionalViewEngine(custom, condition));
			engines.Add(new ConditionalViewEngine(new TEngine(), p => !condition(p)));
		}

		/// <summary>
		/// Whether the request is for the administration area (its URL starts with /admin), save an
		/// action control that a page previewed there renders in the front-end area.
		/// </summary>
		public static bool IsInAdministrationArea(this ControllerContext controllerContext)
		{
			return controllerContext.HttpContext.Request.RawUrl.StartsWith("/admin", StringComparison.OrdinalIgnoreCase)
				&& !string.Equals(controllerContext.RouteData.DataTokens["area"] as string, StartUp.CmsPolicy.FrontEndArea, StringComparison.OrdinalIgnoreCase);
		}
	}
}
