/*
 * Runs CMS start-up: it checks that the service locator is set, applies the optional filter, route
 * and area settings, then initializes the web layer.
 */
namespace Lannorex.ContentManagementFramework.Web.StartUp
{
	using System;
	using System.Web.Mvc;
	using System.Web.Routing;

	using Lannorex.ContentManagementFramework.DataAccess;
	using Lannorex.ContentManagementFramework.Domain;
	using Lannorex.DomainFramework.Common;
	using Lannorex.DomainFramework.Common.Locator;

	/// <summary>
	/// Политика инициализации CMS
	/// </summary>
	public static class CmsPolicy
	{
		/// <summary>
		/// Инициализация CMS
		/// </summary>
		/// <param name="options">Параметры инициализации</param>
		public static void Init(CmsPolicyOptions options = null)
		{
			// Later steps register services through the locator, so start-up stops here if it is
			// unset.
			if (DependencyServiceLocator.Current == null)
			{
				throw new NullReferenceException("Set DependencyServiceLocator.Current before use this method");
			}

			if (options != null)
			{
				if (options.Filters != null)
				{
					GlobalFiltersPolicy.Init(options.Filters);
				}

				if (options.Routes != null)
				{
					RoutePolicy.Init(options.Routes);
				}

				// A blank area name leaves any earlier FrontEndArea value unchanged.
				if (!string.IsNullOrWhiteSpace(options.FrontEndArea))
				{
					FrontEndArea = options.FrontEndArea;
				}
			}

			// This runs even when options is null, passing a null resolver.
			WebPolicy.Init(options != null ? options.DataConnectionResolver : null);
		}

		/// <summary>
		/// Gets or sets область публичной части сайта
		/// </summary>
		public static string FrontEndArea { get; set; }
	}
}
