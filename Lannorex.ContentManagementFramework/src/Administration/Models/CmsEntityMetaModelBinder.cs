using System;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.SystemFacade.Globalization;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Загрузчик модели свойства
	/// </summary>
	public class CmsEntityMetaModelBinder : IModelBinder
	{
		/// <summary>
		/// Form fields are read under the model's prefix. An absent IsRequired field yields false.
		/// </summary>
		public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
		{
			// Создаем экземпляр сущности
			var entity = new CmsEntityMetaModel
				             {
					             Type = controllerContext.HttpContext.Request.Form[bindingContext.ModelName + ".Type"],
					             Name = controllerContext.HttpContext.Request.Form[bindingContext.ModelName + ".Name"],
					             IsRequired = Convert.ToBoolean(controllerContext.HttpContext.Request.Form[bindingContext.ModelName + ".IsRequired"])
				             };

			// Type must hold a name that Type.GetType resolves. Types outside mscorlib and this
			// assembly need the assembly-qualified form. Only the type of a stored meta field of
			// that name is resolved and bound; any other leaves the value unbound.
			var type = new CmsEntityMetaFieldService().FindByName(entity.Name, entity.Type) != null ? Type.GetType(entity.Type) : null;
			var binder = type != null ? ModelBinders.Binders.GetBinder(type) : null;

			// Если загрузчик был найден - работаем
			if (binder != null)
			{
				// Создаем новый контекст данных
				var bindingInfo = new ModelBindingContext
					                  {
						                  ModelName = bindingContext.ModelName + ".Value",
						                  ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(() => entity.Value, type),
						                  ValueProvider = bindingContext.ValueProvider,
						                  ModelState = bindingContext.ModelState
					                  };

				bindingInfo.ModelMetadata.IsRequired = entity.IsRequired;
				
				// Errors land in the shared ModelState under the ".Value" key.
				entity.Value = binder.BindModel(controllerContext, bindingInfo);

				// The inner binder does not check a required value: an empty one is an error here.
				if (entity.IsRequired && String.IsNullOrWhiteSpace(Convert.ToString(entity.Value)))
				{
					bindingContext.ModelState.AddModelError(bindingInfo.ModelName, GlobalizationFacade.Current.WithDomain("cms_Metas", System.Globalization.CultureInfo.CurrentUICulture).GetText("{0} is required", entity.Name));
				}
			}

			return entity;
		}
	}
}
