namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	using System.Web.Mvc;
	using System.Web.Script.Serialization;

	/// <summary>
	/// Связыватель модели из JSON
	/// </summary>
	internal class JsonModelBinder : IModelBinder
	{
		/// <summary>
		/// A single shared serializer is used for every request, with default limits such as
		/// maximum JSON length.
		/// </summary>
		private static readonly JavaScriptSerializer _serializer = new JavaScriptSerializer();

		/// <summary>
		/// Связать модель
		/// </summary>
		/// <param name="controllerContext">Контент контроллера</param>
		/// <param name="bindingContext">Контент биндинга</param>
		/// <returns>
		/// Возвращает объект модели связанный с результирующим данным из запроса с использованием контекста связывания и контекста контроллера
		/// </returns>
		public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
		{
			// The raw value is read by model name from the combined request collection. An empty
			// or missing value binds as null rather than as a default instance.
			string valueToDeserealize = controllerContext.HttpContext.Request[bindingContext.ModelName];
			return !string.IsNullOrEmpty(valueToDeserealize)
						? _serializer.Deserialize(valueToDeserealize, bindingContext.ModelType)
						: null;
		}
	}
}
