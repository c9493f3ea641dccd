namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	using System.Web.Mvc;
	using System.Web.Script.Serialization;

	/// <summary>
	/// Атрибут-указатель на jsonda-метод
	/// </summary>
	public class FromJsonAttribute : CustomModelBinderAttribute
	{
		/// <summary>
		/// Получить данные о моделе
		/// </summary>
		/// <returns>
		/// Данные о моделе
		/// </returns>
		public override IModelBinder GetBinder() => new JsonModelBinder();
	}
}
