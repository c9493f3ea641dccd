namespace Lannorex.ContentManagementFramework.Web.StartUp
{
	using System;
	using System.Web.Mvc;
	using System.Web.Routing;

	/// <summary>
	/// Параметры инициализации политики CMS
	/// </summary>
	public class CmsPolicyOptions
	{
		/// <summary>
		/// Gets or sets глобальные фильтры
		/// </summary>
		/// <value>
		/// Фильтры
		/// </value>
		public GlobalFilterCollection Filters { get; set; }

		/// <summary>
		/// Gets or sets маршруты
		/// </summary>
		/// <value>
		/// Маршруты
		/// </value>
		public RouteCollection Routes { get; set; }

		/// <summary>
		/// Gets or sets область публичной части сайта
		/// </summary>
		/// <value>
		/// Имя области
		/// </value>
		public string FrontEndArea { get; set; }

		/// <summary>
		/// Gets or sets резолвер для определения доступа к определенной строке соединения в среде динамических строк соединения.
		/// </summary>
		public Func<object, string> DataConnectionResolver { get; set; }
	}
}
