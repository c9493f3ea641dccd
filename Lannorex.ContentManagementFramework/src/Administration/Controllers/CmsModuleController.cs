/*
 * Lists, adds and edits modules. Both POST actions run AdditionalValidation first, then
 * BindModelToEntity copies the plain fields and serializes a CmsMvcPartialModel into
 * ModuleViewParameters. The edit GET reverses this with BindEntityToModel. The control type itself
 * is not stored: it is inferred on load from whether a partial view name was saved.
 */
using System;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Module editor controller
	/// </summary>
	public class CmsModuleController : CmsAdminController
	{
		private readonly IEntityBusinessService<CmsModule, int> ModuleService;

		/// <summary>
		/// Initializes a new instance of the <see cref="CmsModuleController"/> class.
		/// </summary>
		public CmsModuleController()
		{
			ModuleService = new BusinessServiceFacade<CmsModule, int>();
		}

		/// <summary>
		/// Управляющий элемент
		/// </summary>
		/// <returns></returns>
		public ActionResult Index()
		{
			return View(ModuleService.FindAll());
		}

		/// <summary>
		/// Add module
		/// </summary>
		/// <returns></returns>
		[HttpGet]
		public ActionResult Add()
		{
			return View(new CmsModuleModel());
		}

		/// <summary>
		/// Add module
		/// </summary>
		/// <param name="model">model parameter</param>
		/// <returns></returns>
		[HttpPost]
		public ActionResult Add(CmsModuleModel model)
		{
			// The checks add errors to ModelState before it is tested, so a failing model is
			// redisplayed with its messages.
			AdditionalValidation(model);

			if (ModelState.IsValid)
			{
				var module = new CmsModule();

				BindModelToEntity(model, module);

				ModuleService.Add(module);

				return RedirectToAction("index");
			}

			return View(model);
		}

		#region Binding

		private void BindModelToEntity(CmsModuleModel model, CmsModule module)
		{
			module.ModuleName = model.ModuleName;
			module.ModuleDescription = model.ModuleDescription;
			module.SiteCategory = model.SiteCategory;
			module.SiteGroupId = model.SiteGroupId;
			module.SiteId = model.SiteId;

			var partialModel = new CmsMvcPartialModel()
			{
				PartialAdministrationViewName = model.PartialAdministrationViewName
			};

			// The fields of the control kind not chosen are set to null. Leftover values would
			// otherwise be saved, and a stray PartialViewName would make BindEntityToModel report
			// MvcPartial.
			if (model.ControlType == PageControlTypeKind.MvcPartial)
			{
				partialModel.PartialViewName = model.PartialViewName;
				partialModel.ActionController = null;
				partialModel.ActionName = null;
			}
			else if (model.ControlType == PageControlTypeKind.MvcAction)
			{
				partialModel.ActionName = model.ActionName;
				partialModel.ActionController = model.ActionController;
				partialModel.PartialViewName = null;
			}

			if (!string.IsNullOrEmpty(model.PartialModelType))
			{
				// The name is resolved ignoring case and is stored in TypeInterpreter's form. An
				// unresolvable name throws here, but AdditionalValidation has already rejected
				// such names before binding runs.
				Type modelType = Type.GetType(model.PartialModelType, true, true);
				partialModel.PartialModelType = TypeInterpreter.GetTypeName(modelType);
			}

			// The site category is copied to the module and written back when the model is
			// rebuilt for editing.
			module.ModuleViewParameters = partialModel.StoreMe();
		}

		private void AdditionalValidation(CmsModuleModel model)
		{
			// Only MvcPartial and MvcAction have required-field checks; other control kinds pass
			// through.
			if (model.ControlType == PageControlTypeKind.MvcPartial &&
				string.IsNullOrEmpty(model.PartialViewName))
			{
				ModelState.AddModelError("PartialViewName", "Please enter partial view name");
			}

			if (model.ControlType == PageControlTypeKind.MvcAction &&
				(string.IsNullOrEmpty(model.ActionController) ||
				 string.IsNullOrEmpty(model.ActionName)))
			{
				ModelState.AddModelError("ActionController", "Please enter action and controller name");
			}

			// The lookup uses throwOnError false, so a bad name becomes a form error instead of an
			// exception.
			if (!string.IsNullOrEmpty(model.PartialModelType) &&
				Type.GetType(model.PartialModelType, false, true) == null)
			{
				ModelState.AddModelError("PartialModelType", "Please enter a valid partial model type name");
			}
		}

		#endregion

		#region Edit

		/// <summary>
		/// Edit module
		/// </summary>
		/// <param name="id">m=id parameter</param>
		/// <returns></returns>
		[HttpGet]
		public ActionResult Edit(int id)
		{
			CmsModule module = ModuleService.FindOne(id);

			return View(BindEntityToModel(module));
		}

		/// <summary>
		/// Edit module
		/// </summary>
		/// <param name="model">model parameter</param>
		/// <returns></returns>
		[HttpPost]
		public ActionResult Edit(CmsModuleModel model)
		{
			AdditionalValidation(model);

			if (ModelState.IsValid)
			{
				// The posted Id selects the stored module, whose fields are then overwritten by
				// the model.
				CmsModule module = ModuleService.FindOne(model.Id);

				BindModelToEntity(model, module);

				ModuleService.Save(module);

				return RedirectToAction("index");
			}

			return View(model);
		}

		private CmsModuleModel BindEntityToModel(CmsModule module)
		{
			// The control type is inferred from the stored settings. Example: PartialViewName
			// "Menu" gives MvcPartial, while an empty or null name gives MvcAction.
			var type = module.ModuleViewParameters.DigUpFromString<CmsMvcPartialModel>();
			var model = new CmsModuleModel()
			{
				ModuleName = module.ModuleName,
				ModuleDescription = module.ModuleDescription,
				Id = module.Id,
				SiteCategory = module.SiteCategory,
				SiteGroupId = module.SiteGroupId,
				SiteId = module.SiteId,
				PartialAdministrationViewName = type.PartialAdministrationViewName,
				PartialModelType = type.PartialModelType,
				PartialViewName = type.PartialViewName,
				ActionController = type.ActionController,
				ActionName = type.ActionName,
		  		ControlType = string.IsNullOrEmpty(type.PartialViewName)?PageControlTypeKind.MvcAction:PageControlTypeKind.MvcPartial
			};

			return model;
		}
		#endregion
	}
}
