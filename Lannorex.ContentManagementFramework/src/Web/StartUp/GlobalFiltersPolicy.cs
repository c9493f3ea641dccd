namespace Lannorex.ContentManagementFramework.Web.StartUp
{
	using System.Web.Mvc;

	using Lannorex.DomainFramework.Common;

	/// <summary>
	/// Политика глобальных фильтров CMS
	/// </summary>
	internal static class GlobalFiltersPolicy
	{
		/// <summary>
		/// Инициализация политики глобальных фильтров CMS
		/// </summary>
		/// <param name="filters">Коллекция глобальных фильтров</param>
		public static void Init(GlobalFilterCollection filters)
		{
			// With no exception filter given, errors are rendered through HandleErrorAttribute
			// when custom errors are enabled.
			Guard.ArgumentNotNull(filters, "filters");

			// Обработка ошибок
			filters.Add(new HandleErrorAttribute());
		}
	}
}
