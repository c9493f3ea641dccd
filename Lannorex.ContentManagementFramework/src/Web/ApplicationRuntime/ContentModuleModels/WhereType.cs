using System.ComponentModel;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels
{
	/// <summary>
	/// Defines a type of where value extractor.
	/// </summary>
	public enum WhereType
	{
		/// <summary>
		/// Даные условия не запрашиваются.
		/// </summary>
		[Description("None")]
		None = 0,

		/// <summary>
		/// Значение из модели данных.
		/// </summary>
		[Description("Constant")]
		Const,

		/// <summary>
		/// Значение из запроса.
		/// </summary>
		[Description("Query")]
		QueryString,

		/// <summary>
		/// Значение сессии.
		/// </summary>
		[Description("Session")]
		Session,

		/// <summary>
		/// Значение соответствующего свойства м mvc route
		/// </summary>
		[Description("MVC Route Data")]
		MvcRouteData
	}
}
