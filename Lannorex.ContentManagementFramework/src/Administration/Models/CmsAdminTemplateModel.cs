/*
 * Maps between a stored CmsTemplate and the template edit form. The entity constructor fills the
 * form, and the implicit conversion builds a new entity from it, setting the site by category and
 * adding any region names entered. Id, SiteId, SiteGroupId and SiteCategory come from
 * CmsSiteAwareModel. Regions lists the regions already stored for this template's Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Attributes;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	[Serializable]
	public class CmsAdminTemplateModel : CmsSiteAwareModel
	{
		[GlobalizedRequired("Please enter name", "cms_Templates")]
		public string TemplateName { get; set; }

		[GlobalizedRequired("Please enter template url", "cms_Templates")]
		public string TemplateUrl { get; set; }

		public bool IsDefault { get; set; }

		public int TemplateTypeKey { get; set; }

		public IEnumerable<object> TemplateTypeList { get; set; }

		public IEnumerable<string> TemplateRegions { get; set; }

		public int? DefaultRegionId { get; set; }

		public CmsTemplateTypeKind TemplateType
		{
			// Enum.ToObject does not check the key, so a key with no named member still gives a
			// value of the enum type.
			get { return (CmsTemplateTypeKind)Enum.ToObject(typeof(CmsTemplateTypeKind), TemplateTypeKey); }
		}

		public IEnumerable<SelectListItem> Regions
		{
			get
			{
				var regionService = new BusinessServiceFacade<CmsTemplateRegion, int>();
				var maps = regionService.FindAll();
				// Loads every region and filters in memory. The query is deferred, so each
				// enumeration queries the service again.
				var items = maps.Where(p => p.TemplateId == Id)
								.Select(p => new SelectListItem { Text = p.TemplateRegionName, Value = p.Id.ToString() });
				return items;
			}
		}

		public CmsAdminTemplateModel()
		{
		}

		public CmsAdminTemplateModel(CmsTemplate template)
		{
			Guard.ArgumentNotNull(template, "template");

			Id = template.Id;
			TemplateName = template.TemplateName;
			TemplateUrl = template.TemplateUrl;
			IsDefault = template.IsDefault;
			// A stored template keeps its type; a new one, with none yet, is a Razor template.
			TemplateTypeKey = template.TemplateTypeKey != (int)CmsTemplateTypeKind.NotDefined ? template.TemplateTypeKey : (int)CmsTemplateTypeKind.MvcRazor;
			SiteGroupId = template.SiteGroupId;
			SiteId = template.SiteId;
			DefaultRegionId = template.DefaultRegionId;
		}

		/// <summary>
		/// Lets a model be assigned where a CmsTemplate is expected; a null model throws through
		/// the guard.
		/// </summary>
		public static implicit operator CmsTemplate(CmsAdminTemplateModel model)
		{
			Guard.ArgumentNotNull(model, "model");

			var template = new CmsTemplate
			{
				Id = model.Id,
				TemplateName = model.TemplateName,
				TemplateUrl = model.TemplateUrl,
				IsDefault = model.IsDefault,
				TemplateTypeKey = model.TemplateTypeKey,
				SiteGroupId = model.SiteGroupId,
				SiteId = model.SiteId,
				DefaultRegionId = model.DefaultRegionId
			};

			SiteAwareEntityObjectMediator.SetSiteEntityByCategory(template, model.SiteCategory);
			// Regions are attached only when names were entered, and each name becomes a new
			// region with only its name set.
			if (model.TemplateRegions != null && model.TemplateRegions.Any())
			{
				template.TemplateRegions = model.TemplateRegions.Select(p => new CmsTemplateRegion { TemplateRegionName = p });
			}

			return template;
		}
	}
}
