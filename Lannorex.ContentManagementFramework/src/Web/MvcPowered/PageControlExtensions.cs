/*
 * Converts between a page control's stored strings and the objects used to render and edit it.
 * GetCmsMvcPartialControlParameters deserializes a CmsMvcPartialModel description, from the
 * control's own view value or else from its module, and builds a dynamic bag of view names,
 * action, module data and a model instance. Both Save methods deserialize the same description and
 * hand it, with posted form values, to SaveCmsMvcPartialModel, which writes results back onto the
 * control. GetPartialModelTypeParameters and SetEditor turn an administration model into editable
 * parameters, and MakeItPacked serializes a description and an optional value into a dynamic bag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	///   Расширения для <see cref="CmsPageControl" />
	/// </summary>
	public static class PageControlExtensions
	{
		/// <summary>
		///   Получение параметров для вывода <see cref="CmsPageControl" />
		/// </summary>
		/// <param name="control">
		///   <see cref = "CmsPageControl" />
		/// </param>
		/// <returns>
		///   Параметры для вывода контрола.
		/// </returns>
		public static object GetCmsMvcPartialControlParameters(this CmsPageControl control)
		{
			Guard.ArgumentNotNull(control, "control");

			// Every key except ModuleDescription is pre-set, so readers of the dynamic result find
			// these members even when no description is found; ModuleDescription exists only when
			// the module branch runs.
			dynamic result = new ExpandoObject();
			result.PartialViewName = string.Empty;
			result.PartialAdministrationViewName = string.Empty;
			result.PartialViewModel = null;
			result.PartialModelType = null;
			result.ActionController = null;
			result.ActionName = null;
			result.ModuleId = null;
			result.ModuleName = null;

			CmsMvcPartialModel partialPageControl = null;
			// The control's own view value takes precedence; the module's view parameters are read
			// only when it is blank, and only that branch fills the module fields.
			if (!string.IsNullOrWhiteSpace(control.PageControlViewValue))
			{
				partialPageControl = control.PageControlViewValue.DigUpFromString<CmsMvcPartialModel>();
			}
			else if (control.Module != null)
			{
				CmsModule module = control.Module;
				partialPageControl = module.ModuleViewParameters.DigUpFromString<CmsMvcPartialModel>();
				result.ModuleId = control.ModuleId;
				result.ModuleName = module.ModuleName;
				result.ModuleDescription = module.ModuleDescription;
			}

			if (partialPageControl != null)
			{
				result.PartialViewName = partialPageControl.PartialViewName;
				result.PartialAdministrationViewName = partialPageControl.PartialAdministrationViewName;
				result.ActionController = partialPageControl.ActionController;
				result.ActionName = partialPageControl.ActionName;

				if (!string.IsNullOrWhiteSpace(partialPageControl.PartialModelType))
				{
					result.PartialModelType = partialPageControl.PartialModelType;
					// Both flags are true: an unresolvable name throws instead of yielding null,
					// and the name is matched case-insensitively.
					Type modelType = Type.GetType(partialPageControl.PartialModelType, true, true);

					// A stored model value wins; otherwise string gets an empty string because it
					// has no parameterless constructor, and any other type gets a fresh instance,
					// for example 0 for int.
					result.PartialViewModel = !string.IsNullOrWhiteSpace(control.PageControlModelValue)
					                          	? control.PageControlModelValue.DigUpFromString(modelType)
					                          	: modelType.Equals(typeof (string))
					                          	  	? string.Empty
					                          	  	: Activator.CreateInstance(modelType);
				}
			}

			return result;
		}

		/// <summary>
		///   Сохранение параметров для вывода в <see cref="CmsMvcPartialModel" />
		/// </summary>
		/// <param name="control">
		///   <see cref = "CmsPageControl" />
		/// </param>
		/// <param name="httpContext">
		///   <see cref="HttpContextBase" /> контекст для работы с <see cref="IValueProvider" />
		/// </param>
		/// <param name="elements">
		///   Сохраняемые значения.
		/// </param>
		public static void SaveCmsModuleParameters(
			this CmsPageControl control,
			HttpContextBase httpContext,
			NameValueCollection elements)
		{
			Guard.ArgumentNotNull(control, "control");
			Guard.ArgumentNotNull(httpContext, "httpContext");
			Guard.ArgumentNotNull(elements, "elements");
			// The control's module is used only when ModuleId has a value; without it, or when the
			// module's parameters give no description, nothing is saved.
			if (control.ModuleId.HasValue)
			{
				CmsModule module = control.Module;
				var model = module.ModuleViewParameters.DigUpFromString<CmsMvcPartialModel>();
				if (model != null)
				{
					SaveCmsMvcPartialModel(httpContext, control, model, elements);
				}
			}
		}

		/// <summary>
		///   Сохранение параметров для вывода в <see cref="CmsMvcPartialModel" />
		/// </summary>
		/// <param name="control">
		///   <see cref = "CmsPageControl" />
		/// </param>
		/// <param name="httpContext">
		///   <see cref="HttpContextBase" /> контекст для работы с <see cref="IValueProvider" />
		/// </param>
		/// <param name="elements">
		///   Сохраняемые значения.
		/// </param>
		public static void SaveCmsMvcPartialControlParameters(
			this CmsPageControl control,
			HttpContextBase httpContext,
			NameValueCollection elements)
		{
			Guard.ArgumentNotNull(control, "control");
			Guard.ArgumentNotNull(elements, "elements");
			// A blank view value means nothing is saved; httpContext is passed on without a null
			// check here.
			if (!string.IsNullOrWhiteSpace(control.PageControlViewValue))
			{
				var pageControlView = control.PageControlViewValue.DigUpFromString<CmsMvcPartialModel>();
				if (pageControlView != null)
				{
					SaveCmsMvcPartialModel(httpContext, control, pageControlView, elements);
				}
			}
		}

		/// <summary>
		///   Разворачивает <see cref = "CmsMvcPartialAdministrationModel.PartialViewModel" /> на
		///   его составляющие.
		/// </summary>
		/// <returns>
		///   Свойства или значения <see cref = "CmsMvcPartialAdministrationModel.PartialViewModel" />
		/// </returns>
		public static IList<PageControlModelTypeParameter> GetPartialModelTypeParameters(this CmsMvcPartialAdministrationModel model)
		{
			// Resolution throws on an unknown name, as in GetCmsMvcPartialControlParameters.
			Type type = Type.GetType(model.PartialModelType, true, true);
			var retValue = new List<PageControlModelTypeParameter>();
			// Enums, other value types and string are treated as one simple value with an empty
			// Name, carrying PartialViewModel as a whole.
			if (type.IsEnum || type.IsValueType || type.Equals(typeof (string)))
			{
				var parameter = new PageControlModelTypeParameter
				           	{
				           		IsSimple = true,
				           		Name = "",
				           		Value = model.PartialViewModel,
				           		Id = model.PageControlId
				           	};
				SetEditor(parameter, type);
				retValue.Add(parameter);
			}
			else
			{
				// Other types yield one parameter per public property, each read from
				// PartialViewModel and sharing the control's Id.
				PropertyInfo[] parameters = type.GetProperties();
				for (int i = 0; i < parameters.Length; i++)
				{
					PropertyInfo parameter = parameters[i];
					var retParemeter = new PageControlModelTypeParameter
					                   	{
					                   		IsSimple = false,
					                   		Name = parameter.Name,
					                   		Value = parameter.GetValue(model.PartialViewModel, null),
					                   		Id = model.PageControlId
					                   	};
					SetEditor(retParemeter, parameter.PropertyType);
					retValue.Add(retParemeter);
				}
			}

			return retValue;
		}

		private static void SetEditor(PageControlModelTypeParameter parameter, Type type)
		{
			// Enums get a single-select list whose option values and texts are both the enum
			// names, with parameter.Value preselected; an enum with names A and B gives options A
			// and B.
			if (type.IsEnum)
			{
				parameter.Editor = "SingleSelect";
				parameter.AdditionalValues = new {
					selectList = new SelectList(
						Enum.GetNames(type).Select(p => new {
						                                    	Key = p,
						                                    	Value = p
						                                    }),
						"Value",
						"Key",
						parameter.Value)
				};
			}
			else if (type.Equals(typeof (bool)))
			{
				// Only exact bool gets a checkbox; bool? and every other type fall through to the
				// common editor.
				parameter.Editor = "Checkbox";
			}
			else
			{
				parameter.Editor = "Common";
			}
		}

		private static void SaveCmsMvcPartialModel(
			HttpContextBase httpContext, 
			CmsPageControl control, 
			CmsMvcPartialModel model, 
			NameValueCollection elements)
		{
			// PartialViewName changes only when that key was posted, while ActionController and
			// ActionName are always assigned, so missing keys set them to null.
			if (elements["PartialViewName"] != null)
			{
				model.PartialViewName = elements["PartialViewName"];
			}

			model.ActionController = elements["ActionController"];
			model.ActionName = elements["ActionName"];

			if (!string.IsNullOrWhiteSpace(model.PartialModelType))
			{
				Type modelType = Type.GetType(model.PartialModelType, true, true);

				// Start from a default value so an empty posted field still stores something: an
				// empty string, 0 for int, or an enum's zero value.
				object value = modelType.Equals(typeof (string)) ? string.Empty : Activator.CreateInstance(modelType);

				if (modelType.IsEnum || modelType.IsValueType || modelType.Equals(typeof (string)))
				{
					if (!string.IsNullOrEmpty(elements["Model"]))
					{
						// A non-empty "Model" field is converted to the model type by
						// TypeInterpreter, picked by the type's name.
						value = TypeInterpreter.GetValue(
							TypeInterpreter.GetTypeName(modelType),
							elements["Model"],
							EntitiesConverter.ConvertToType);
					}
				}
				else
				{
					// Other types go through MVC model binding over the posted collection in
					// invariant culture; the empty prefix with fallback maps a key like "Title"
					// straight to a Title property.
					IModelBinder binder = ModelBinders.Binders.GetBinder(modelType);
					var bindingContext = new ModelBindingContext
					                     	{
					                     		FallbackToEmptyPrefix = true,
					                     		ModelMetadata =
					                     			ModelMetadataProviders.Current.GetMetadataForType(null, modelType),
					                     		ModelName = "",
					                     		ValueProvider =
					                     			new NameValueCollectionValueProvider(elements, CultureInfo.InvariantCulture)
					                     	};

					// A fresh ControllerContext is enough here because values come only from the
					// supplied value provider.
					value = binder.BindModel(new ControllerContext(), bindingContext);
				}

				// With a model type, only the bound value is written to PageControlModelValue; the
				// edited names and action are not stored on this path.
				control.PageControlModelValue = value.StoreMe(modelType);
			}
			else
			{
				// Without a model type, the updated description goes into the control's
				// PageControlViewValue even if it came from the module, so
				// GetCmsMvcPartialControlParameters will prefer it afterwards.
				control.PageControlViewValue = model.StoreMe();
			}
		}

		/// <summary>
		///   Преобразование модели в DynamicObject для JS.
		/// </summary>
		/// <param name="model">
		///   <see cref="CmsMvcPartialModel" /> модель, которую нужно преобразовать.
		/// </param>
		/// <returns>
		///   <see cref="ExpandoObject" />
		/// </returns>
		public static dynamic MakeItPacked(this CmsMvcPartialModel model)
		{
			// Passing null leaves ModelValue null in the result.
			return MakeItPacked(model, null);
		}

		/// <summary>
		///   Преобразование модели в DynamicObject для JS.
		/// </summary>
		/// <param name="model">
		///   <see cref="CmsMvcPartialModel" /> модель, которую нужно преобразовать.
		/// </param>
		/// <param name="modelValue">Значение для <see cref="CmsMvcPartialModel.PartialModelType"/></param>
		/// <returns>
		///   <see cref="ExpandoObject" />
		/// </returns>
		public static dynamic MakeItPacked(this CmsMvcPartialModel model, object modelValue)
		{
			Guard.ArgumentNotNull(model, "model");

			dynamic result = new ExpandoObject();
			result.ViewValue = model.StoreMe();
			result.ModelValue = null;
			// ModelValue is filled only when both a type name and a value exist; an unresolvable
			// type name throws here.
			if (!string.IsNullOrWhiteSpace(model.PartialModelType) && modelValue != null)
			{
				result.ModelValue = modelValue.StoreMe(Type.GetType(model.PartialModelType, true, true));
			}

			return result;
		}
	}
}
