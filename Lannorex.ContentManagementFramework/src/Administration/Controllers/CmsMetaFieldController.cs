/*
 * Serves the admin screens for meta fields. It lists every meta field definition, and for an
 * entity type key it lists the meta field links attached to that key. The remove and reorder
 * actions change a link and then re-render that same list. EntityMetaValues builds one editor
 * model per non-system link, drawing on several helpers: TryGetValue supplies the current value, a
 * values provider named in the link's serialized settings supplies the option list, GetEditorName
 * picks the editor, and GetValidationAttriubtes adds client validation attributes.
 * GetEditActionUrl turns the entity type key into an edit link by testing the regex patterns in
 * editActions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Administration.Models.MetaFields;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Telerik.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Meta field manager controller. 
	/// </summary>
	public class CmsMetaFieldController : CmsAdminController
	{
		private IEntityBusinessService<CmsEntityMetaField, int> _entityMetaFieldService;

		/// <summary>
		/// Maps regex patterns to edit URL format strings. A pattern's capture groups fill the
		/// {0}-style placeholders in its URL.
		/// </summary>
		private readonly Dictionary<string, string> editActions;
		/// <summary>
		/// Keys are produced by TypeInterpreter.GetTypeName, so they compare directly with a meta
		/// field's MetaFieldType string. GetEditorName uses this only when the link has no explicit
		/// editor and no option items.
		/// </summary>
		private static readonly Dictionary<string, string> typeEditorMappings = new Dictionary<string, string>()
		{
			{TypeInterpreter.GetTypeName(typeof (bool)), "Checkbox"},
			{TypeInterpreter.GetTypeName(typeof (CmsPagePropertiesContainer)), "CmsPagePropertiesContainer"},
		};

		/// <summary>
		/// Initializes a new instance of the <see cref="CmsMetaFieldController"/> class.
		/// </summary>
		public CmsMetaFieldController()
		{
			_entityMetaFieldService = new BusinessServiceFacade<CmsEntityMetaField, int>();
			editActions = new Dictionary<string, string>()
			{
				{"Site", "/admin/cmssitemetafields/edit"},
				{"Page", "/admin/cmspagemetafields/edit"},
				{"User", "/admin/cmsusermetafield/edit"},
				{"Content(\\d+)", "/admin/cmscontenttype/editmeta/{0}"}
			};
		}

		/// <summary>
		/// Display main meta field manager. 
		/// </summary>
		/// <returns></returns>
		public ActionResult Index(int? pageSize)
		{
			IEnumerable<CmsEntityMetaField> metaFields = _entityMetaFieldService.FindAll();

			// A missing page size falls back to the base controller's DefaultPageSize.
			ViewBag.PageSize = pageSize ?? DefaultPageSize;

			return View(metaFields);
		}

		/// <summary>
		/// Index the specified page size.
		/// </summary>
		/// <param name="pageSize">The page size.</param>
		/// <returns></returns>
		[GridAction]
		public ActionResult _Index(int? pageSize)
		{
			IEnumerable<CmsEntityMetaField> metaFields = _entityMetaFieldService.FindAll();

			ViewBag.PageSize = pageSize ?? DefaultPageSize;

			return View(new GridModel<CmsEntityMetaField>
			{
				Data = metaFields
			});
		}

		/// <summary>
		/// Displays all meta fields specified for item. Returns partial view. 
		/// </summary>
		/// <param name="entityTypeParameter"> Content type. Sample format – "Site4", where "4" - site id."</param>
		/// <returns></returns>
		public ActionResult EntityMetaFields(string entityTypeParameter)
		{
			IEnumerable<CmsEntityMetaFieldLink> metaFields = new CmsEntityMetaFieldLinkService().FindForEntityType(entityTypeParameter);

			return PartialView("MetaFields/EntityMetaFields", new {Model = metaFields, EditActionUrl = GetEditActionUrl(entityTypeParameter)}
													.ToDynamic());
		}

		private string GetEditActionUrl(string key)
		{
			// Patterns are not anchored, so a pattern can match anywhere in the key. The URL comes
			// from the first pattern the enumeration reaches that matches.
			foreach (var action in editActions)
			{
				var regex = new Regex(action.Key);

				if (regex.IsMatch(key))
				{
					// Skip(1) drops group 0, the whole match, so only capture groups reach
					// string.Format. Example: "Content12" yields groups ["Content12", "12"], which
					// gives "/admin/cmscontenttype/editmeta/12". "Site4" has no capture groups, so
					// "/admin/cmssitemetafields/edit" comes back unchanged.
					return string.Format(action.Value, regex.Match(key).Groups.OfType<Group>().Select((p) => p.Value).Skip(1).ToArray());
				}
			}

			// When no pattern matches, the view receives an empty URL.
			return "";
		}

		/// <summary>
		/// Remove link for entity. 
		/// </summary>
		/// <param name="id">Link id. </param>
		/// <returns></returns>
		public ActionResult DeleteMetaLink(int id)
		{
			CmsEntityMetaFieldLinkService service = new CmsEntityMetaFieldLinkService();
			CmsEntityMetaFieldLink metaFieldLink = service.FindOne(id);
			// The entity key is read before the link is removed, because the list for that entity
			// is re-rendered afterwards.
			string entityTypeParameter = metaFieldLink.EntityTypeParameter;
			service.Remove(metaFieldLink);

			return EntityMetaFields(entityTypeParameter);
		}

		/// <summary>
		/// /// Move up link for entity.  
		/// </summary>
		/// <param name="id">Link id.</param>
		/// <returns></returns>
		public ActionResult MoveUp(int id)
		{
			var service = new CmsEntityMetaFieldLinkService();
			// The service returns the moved link, and its entity key selects which list to
			// re-render.
			CmsEntityMetaFieldLink metaFieldLink = service.MoveUp(id);

			return EntityMetaFields(metaFieldLink.EntityTypeParameter);
		}

		/// <summary>
		/// Move Down link for entity.
		/// </summary>
		/// <param name="id">Link id.</param>
		/// <returns></returns>
		public ActionResult MoveDown(int id)
		{
			var service = new CmsEntityMetaFieldLinkService();
			CmsEntityMetaFieldLink metaFieldLink = service.MoveDown(id);

			return EntityMetaFields(metaFieldLink.EntityTypeParameter);
		}

		/// <summary>
		/// Initiate calls for DataProviders 
		/// </summary>
		/// <param name="linkId"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public ActionResult AddValue(int linkId, string value)
		{
			var service = new CmsEntityMetaFieldLinkService();
			CmsEntityMetaFieldLink metaFieldLink = service.FindOne(linkId);
			// A link keeps its provider name and provider settings as a serialized string in
			// MetaFieldValues. They are rebuilt here to find the provider that stores the new
			// value.
			CmsEntityMetaFieldLinkValue metaValueContainer = metaFieldLink.MetaFieldValues.DigUpFromString<CmsEntityMetaFieldLinkValue>();
			IMetaFieldValuesProvider metaValuesProvider = MetaValuesProviderManager.Provider(metaValueContainer.ProviderName);

			return metaValuesProvider != null
					? Json(metaValuesProvider.AddNewItem(value, metaValueContainer.Settings))
					: Json(new {Error = "Can't add new value."});
		}

		/// <summary>
		/// PartialView to display all entity meta fields linked to site.
		/// </summary>
		/// <returns></returns>
		public ActionResult EntityMetaValues(CmsEntityMetaInformation metaInformation, bool isValid = false)
		{
			// With no links there is nothing to render, so the action returns null instead of a
			// partial view.
			if (metaInformation.MetaFieldLinks == null)
				return null;

			var meta = new List<CmsEntityMetaModel>();

			// Links whose meta field is marked as system are the program's own and are left out
			// of this view.
			foreach (var metaFieldLink in metaInformation.MetaFieldLinks.Where(x => !x.EntityMetaField.IsSystem))
			{
				var displayMetaFieldLink = new CmsEntityMetaModel()
				{
					Label = metaFieldLink.DisplayLabel,
					Type = metaFieldLink.EntityMetaField.MetaFieldType,
					Name = metaFieldLink.EntityMetaField.MetaFieldName,
					Value = TryGetValue(metaFieldLink, metaInformation.Metas),
					IsRequired = metaFieldLink.IsRequired,
				};

				var items = new List<CmsKeyValueItem>();
			
				// Any failure while reading the settings or loading provider items leaves the item
				// list empty. The field then falls back to a non-list editor in GetEditorName.
				try
				{
					var metaValueContainer = metaFieldLink.MetaFieldValues.DigUpFromString<CmsEntityMetaFieldLinkValue>();
					var metaValuesProvider = MetaValuesProviderManager.Provider(metaValueContainer.ProviderName);

					if (metaValuesProvider != null)
					{
						items = metaValuesProvider.GetDataSource(metaValueContainer.Settings).ToList();

						if (metaValueContainer.AddPleaseSelect)
						{
							// The placeholder entry has an empty key, so choosing it posts an
							// empty value.
							items.Insert(0, new CmsKeyValueItem()
							{
								Key = "",
								Value = GetText("Please select", "cms_Metas")
							});
						}

						// CanAddNew and the provider name are set only when a provider is found.
						// The view can then offer adding values through AddValue, using the LinkId
						// below.
						displayMetaFieldLink.CanAddNew = metaValuesProvider.CanAddItem;
						displayMetaFieldLink.MetaValuesProviderName = metaValuesProvider.Name;
					}
				}
				catch
				{
					items = new List<CmsKeyValueItem>();
				}

				displayMetaFieldLink.EditorName = GetEditorName(metaFieldLink, items);

				// A string also implements IEnumerable, so it is excluded and wrapped as a single
				// value. Examples: a list {1,2} is used as is; "red" becomes ["red"]; a null value
				// takes the key of the first item marked Selected, else a blank item's key.
				IEnumerable selectedValue = (displayMetaFieldLink.Value is string ? null : displayMetaFieldLink.Value as IEnumerable) ?? new object[] { displayMetaFieldLink.Value ?? (items.FirstOrDefault(p => p.Selected) ?? new CmsKeyValueItem()).Key };

				displayMetaFieldLink.AdditionalValues = new
				{
					Items = new MultiSelectList(items, @"Key", @"Value", selectedValue),
					displayMetaFieldLink.CanAddNew,
					LinkId = metaFieldLink.Id,
					ValidationAttributes = GetValidationAttriubtes(displayMetaFieldLink),
				};

				meta.Add(displayMetaFieldLink);
			}

		    // The index follows the position in meta, which holds only non-system links. Keys such
		    // as "Metas[0].Value" therefore line up with the container's Metas list. Only an empty
		    // string counts as missing; a null value adds no error.
		    var index = 0;
		    foreach (var metaModel in meta)
		    {
		        if (!isValid && metaModel.IsRequired && metaModel.Value as String == String.Empty)
		        {
		            ModelState.AddModelError(String.Format("Metas[{0}].Value", index), GetText("{0} is required", "cms_Metas", metaModel.Label));
		        }
		        index++;
		    }

            return PartialView("MetaFields/EntityMetaValues", new CmsEntityMetaModelContainer() { Metas = meta });
		}

		/// <summary>
		/// A required field gets only the required attributes, even when its type is numeric. A
		/// type whose name contains "int" or "double" in any case, such as "System.Int32", gets the
		/// number check.
		/// </summary>
		private static object GetValidationAttriubtes(CmsEntityMetaModel item)
		{
			if (item.IsRequired)
			{
			    return new
			    {
			        data_val = "true",
			        data_val_required = GetText("{0} is required", "cms_Metas", item.Label),
			        data_val_message = "required"
			    };
			}
			else if (item.Type.IndexOf("int", StringComparison.OrdinalIgnoreCase) > -1 ||
					 item.Type.IndexOf("double", StringComparison.OrdinalIgnoreCase) > -1)
			{
			    return new
			    {
			        data_val = "true",
			        data_val_message = "number"
			    };
			}

		    return null;
		}

		/// <summary>
		/// An editor name set on the link always wins. Otherwise the choice goes: any option items
		/// give "MultiSelect" or "SingleSelect" depending on IsAllowMultipleValues, then a type
		/// mapping (bool gives "Checkbox"), then "Common".
		/// </summary>
		internal static string GetEditorName(CmsEntityMetaFieldLink metaLink, List<CmsKeyValueItem> items)
		{
			if (!String.IsNullOrEmpty(metaLink.EditorName))
			{
				return metaLink.EditorName;
			}
			else
			{
				var editorName = "Common";

				if (items != null && items.Count > 0)
				{
					editorName = metaLink.IsAllowMultipleValues
						? "MultiSelect"
						: "SingleSelect";
				}
				else if (typeEditorMappings.ContainsKey(metaLink.EntityMetaField.MetaFieldType))
				{
					editorName = typeEditorMappings[metaLink.EntityMetaField.MetaFieldType];
				}

				return editorName;
			}
		}

		private object TryGetValue(CmsEntityMetaFieldLink metaFieldLink, ICollection<CmsEntityMeta> metas)
		{
			// Stored metas are matched to the link by meta field name. With no match, null is
			// passed to TypeInterpreter, so the type's conversion of an absent value is shown.
			var meta = metas.FirstOrDefault(p => p.MetaFieldName == metaFieldLink.EntityMetaField.MetaFieldName);

			return meta != null
					? TypeInterpreter.GetValue(metaFieldLink.EntityMetaField.MetaFieldType, meta.EntityMetaValue, EntitiesConverter.ConvertToType)
					: TypeInterpreter.GetValue(metaFieldLink.EntityMetaField.MetaFieldType, null, EntitiesConverter.ConvertToType);
		}
	}
}
