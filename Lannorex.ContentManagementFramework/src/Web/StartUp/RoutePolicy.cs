namespace Lannorex.ContentManagementFramework.Web.StartUp
{
	using System.Web.Mvc;
	using System.Web.Routing;

	using Lannorex.DomainFramework.Common;

	/// <summary>
	/// Политика маршрутов CMS
	/// </summary>
	internal static class RoutePolicy
	{
		/// <summary>
		/// Инициализация политики маршрутов CMS
		/// </summary>
		/// <param name="routes">Коллекция маршрутов</param>
		public static void Init(RouteCollection routes)
		{
			Guard.ArgumentNotNull(routes, "routes");

			// маршруты из MVC-областей
			AreaRegistration.RegisterAllAreas();
		}
	}
}
