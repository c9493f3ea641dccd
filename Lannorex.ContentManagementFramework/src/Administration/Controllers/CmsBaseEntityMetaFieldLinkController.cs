/*
 * Base administration controller for adding and editing the link between an entity type, given by
 * the derived controller's TypeParameter, and a meta field. The GET actions build a
 * CmsEntityMetaFieldLinkModel for the form. The POST actions run Validate, then either show the
 * form again through RedisplayForm or copy the model onto a new or loaded CmsEntityMetaFieldLink
 * in ProcessModel and leave through SuccessRedirect. A values provider, looked up by name in
 * MetaValuesProviderManager, can put its settings into ViewData and supply an extra administration
 * view. Its name and settings are serialized into MetaFieldValues on save and read back in Edit,
 * and GetAddtionalViewForm serves that extra view on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Administration.Models.MetaFields;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Turns off ASP.NET request validation for every action here and in derived controllers, so
    /// posted values that contain markup-like text reach the model binders instead of being
    /// rejected.
    /// </summary>
    [ValidateInput(false)]
    public abstract class CmsBaseEntityMetaFieldLinkController : CmsAdminController
    {
        /// <summary>
        /// Расширение для генератора ссылок Url
        /// </summary>
        protected abstract string TypeParameter { get; }

        /// <summary>
        /// Имя действия на базовом контроллере, которое мы будем отображать
        /// после успешного добавления/редактирования МетаПоля
        /// </summary>
        protected virtual string IndexActionName
        {
            // Used by SuccessRedirect only when IndexUrl is null.
            get { return "index"; }
        }

        /// <summary>
        /// Начальный адрес контроллера, если известен.
        /// </summary>
        protected virtual string IndexUrl
        {
            // A non-null value takes priority over IndexActionName when redirecting after a save.
            get { return null; }
        }

        /// <summary>
        /// Вывод списка полей
        /// </summary>
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Форма создания новых Полей
        /// </summary>
        [HttpGet]
        public ActionResult Add()
        {
            // The form starts with one empty key/value row, and the provider list holds the names
            // of all registered providers. Select is deferred, so the names are read when the view
            // enumerates them.
            var model = new CmsEntityMetaFieldLinkModel
            {
                EntityTypeParameter = TypeParameter,
                Values = new List<CmsKeyValueItem>
                {
                    new CmsKeyValueItem()
                },
                ValuesProviders = MetaValuesProviderManager.Providers.Select(p => p.Name)
            };
            ViewBag.IndexUrl = IndexUrl;

            return View(model);
        }

        /// <summary>
        /// Сохранение добавленного Поля
        /// </summary>
        [HttpPost]
        public ActionResult Add(CmsEntityMetaFieldLinkModel model,
            [ModelBinder(typeof(EntityMetaLinkValuesBinder))] string valueSettings)
        {
            // Валидируем
            Validate(model);

            // ModelState holds both the binding errors and the errors that Validate has just
            // added.
            if (!ModelState.IsValid)
            {
                return RedisplayForm(model, valueSettings);
            }

            // A fresh CmsEntityMetaField is attached because ProcessModel writes into
            // EntityMetaField. The new entity is expected to report IsNew, which sends it to Add
            // rather than Save.
            ProcessModel(model, new CmsEntityMetaFieldLink {EntityMetaField = new CmsEntityMetaField()}, valueSettings);
            return SuccessRedirect();
        }

        /// <summary>
        /// The form shown again after a failed save.
        /// </summary>
        private ActionResult RedisplayForm(CmsEntityMetaFieldLinkModel model, string valueSettings)
        {
            // Without posted provider settings, the provider's extra view is not restored and the
            // form is shown without it.
            if (valueSettings != null)
            {
                // Any exception from the provider lookup or SetSettings is swallowed, so the form
                // is still shown, only without the provider control.
                try
                {
                    var valueProvider =
                        MetaValuesProviderManager.Provider(model.MetaValuesProviderName);
                    if (valueProvider != null)
                    {
                        valueProvider.SetSettings(ViewData, valueSettings);

                        model.ValuesControl = valueProvider.AdministrationViewName;
                    }
                }
                catch
                {
                }
            }

            // The provider names are rebuilt here so the dropdown has its options again when the
            // form is redisplayed.
            model.ValuesProviders = MetaValuesProviderManager.Providers.Select(p => p.Name);
            ViewBag.IndexUrl = IndexUrl;

            return View(model);
        }

        /// <summary>
        /// Переход на указанный адрес, если есть. Иначее возврат на действие по умолчанию.
        /// </summary>
        /// <returns></returns>
        private ActionResult SuccessRedirect()
        {
            if (IndexUrl != null)
                return Redirect(IndexUrl);

            return RedirectToAction(IndexActionName);
        }

        /// <summary>
        /// Валидация модели добавляемого/редактируемого поля.
        /// </summary>
        /// <param name="model"></param>
        private void Validate(CmsEntityMetaFieldLinkModel model)
        {
            // A duplicate is an existing link for the same entity type parameter whose meta field
            // has the same name but a different EntityMetaFieldId. For example, when editing field
            // 7 named "Color", a match with id 7 is itself and is ignored, while a match with id 5
            // adds the error.
            var service = new CmsEntityMetaFieldLinkService();
            var equalsEntityMetaField =
                service.FindForEntityType(model.EntityTypeParameter)
                    .Any(p => p.EntityMetaField.MetaFieldName == model.MetaFieldName
                              && model.EntityMetaFieldId != p.EntityMetaFieldId);
            if (equalsEntityMetaField)
                ModelState.AddModelError("MetaFieldName", @"Meta field with this name already exists");

            // Choosing a predefined list of values requires a provider name.
            if ((model.PredefinedListOfValues) && string.IsNullOrEmpty(model.MetaValuesProviderName))
                ModelState.AddModelError("MetaValuesProviderName", @"Please select an option");
        }

        /// <summary>
        /// Обработка добавленного/редактируемого поля
        /// </summary>
        /// <param name="model"></param>
        /// <param name="entity"></param>
        /// <param name="valueSettings"></param>
        private void ProcessModel(CmsEntityMetaFieldLinkModel model, CmsEntityMetaFieldLink entity, string valueSettings)
        {
            entity.DisplayLabel = model.DisplayLabel;
            entity.EntityMetaField.MetaFieldName = model.MetaFieldName;
            // The posted type name is resolved with Type.GetType and then turned back into a
            // stored name by TypeInterpreter.
            entity.EntityMetaField.MetaFieldType =
                TypeInterpreter.GetTypeName(Type.GetType(model.MetaFieldType));
            entity.EntityMetaField.IsSystem = model.IsSystem;
            entity.EntityMetaField.MetaFieldDescription = model.MetaFieldDescription;
            entity.EntityMetaFieldId = model.EntityMetaFieldId;
            entity.EntityTypeParameter = model.EntityTypeParameter;
            entity.IsAllowMultipleValues = model.IsAllowMultipleValues;
            entity.EditorName = model.EditorName;
            entity.DefaultValue = model.DefaultValue;
            entity.IsRequired = model.IsRequired;

            // What is stored depends only on whether a provider name was posted, not on
            // PredefinedListOfValues. An empty string replaces any provider data saved earlier.
            if (!string.IsNullOrEmpty(model.MetaValuesProviderName))
            {
                var value = new CmsEntityMetaFieldLinkValue
                {
                    ProviderName = model.MetaValuesProviderName,
                    Settings = valueSettings,
                    AddPleaseSelect = model.AddPleaseSelect
                };

                entity.MetaFieldValues = value.StoreMe();
            }
            else
            {
                entity.MetaFieldValues = "";
            }

            // Entities built in Add are inserted. Entities loaded in the Edit POST are updated.
            if (entity.IsNew)
                new BusinessServiceFacade<CmsEntityMetaFieldLink, int>().Add(entity);
            else
                new BusinessServiceFacade<CmsEntityMetaFieldLink, int>().Save(entity);

        }

        /// <summary>
        /// Форма редактирования Поля
        /// </summary>
        [HttpGet]
        public ActionResult Edit(int id)
        {
            var model = new CmsEntityMetaFieldLinkModel();
            // The entity is read straight from the business facade by the route id.
            var entity = new BusinessServiceFacade<CmsEntityMetaFieldLink, int>().FindOne(id);
            model.DisplayLabel = entity.DisplayLabel;
            model.MetaFieldName = entity.EntityMetaField.MetaFieldName;
            model.MetaFieldType = entity.EntityMetaField.MetaFieldType;
            model.IsSystem = entity.EntityMetaField.IsSystem;
            model.MetaFieldDescription = entity.EntityMetaField.MetaFieldDescription;
            model.EntityMetaFieldId = entity.EntityMetaFieldId;
            model.EntityTypeParameter = entity.EntityTypeParameter;
            model.IsAllowMultipleValues = entity.IsAllowMultipleValues;
            model.IsRequired = entity.IsRequired;
            model.DefaultValue = entity.DefaultValue;
            model.EditorName = entity.EditorName;
            model.Id = entity.Id;

            // This flag becomes true only when the stored values deserialize and name a provider
            // that is still registered.
            model.PredefinedListOfValues = false;
            model.ValuesProviders = MetaValuesProviderManager.Providers.Select(p => p.Name);
            try
            {
                // This reads back what StoreMe wrote in ProcessModel. If deserializing or setting
                // up the provider throws, the empty catch keeps whatever fields were already set,
                // and the form shows no provider control.
                var data = EntitySerializator.DigUpFromString<CmsEntityMetaFieldLinkValue>(entity.MetaFieldValues);
                model.MetaValuesProviderName = data.ProviderName;
                model.AddPleaseSelect = data.AddPleaseSelect;
                var valueProvider =
                    MetaValuesProviderManager.Provider(data.ProviderName);
                if (valueProvider != null)
                {
                    valueProvider.SetSettings(ViewData, data.Settings);

                    model.PredefinedListOfValues = true;
                    model.ValuesControl = valueProvider.AdministrationViewName;
                }
            }
            catch
            {
            }

            // Stored in ViewBag for the view; it may be null.
            ViewBag.IndexUrl = IndexUrl;

            var view = View(model);
            return view;
        }

        /// <summary>
        /// Сохранение редактированного Поля
        /// </summary>
        [HttpPost]
        public ActionResult Edit(CmsEntityMetaFieldLinkModel model,
            [ModelBinder(typeof(EntityMetaLinkValuesBinder))] string valueSettings)
        {
            // Валидируем
            Validate(model);

            if (!ModelState.IsValid)
            {
                return RedisplayForm(model, valueSettings);
            }

            // The existing entity is loaded by model.Id and changed in place, including its
            // attached EntityMetaField. EntityMetaFieldId is also overwritten from the posted
            // model.
            ProcessModel(model, new BusinessServiceFacade<CmsEntityMetaFieldLink, int>().FindOne(model.Id), valueSettings);

            return SuccessRedirect();
        }

        /// <summary>
        /// Возвращает доп. элемент формы
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ActionResult GetAddtionalViewForm(string name)
        {
            // The form can request this on demand with a provider name. Settings are null, so the
            // provider's view is rendered with its defaults.
            var prov = MetaValuesProviderManager.Provider(name);
            if ((prov != null) && (!string.IsNullOrEmpty(prov.AdministrationViewName)))
            {
                prov.SetSettings(ViewData, null);
                return PartialView(prov.AdministrationViewName);
            }

            // The text "0" is returned when the provider is unknown or has no administration view,
            // and it takes the place of a partial view.
            return Content("0");
        }
    }
}
