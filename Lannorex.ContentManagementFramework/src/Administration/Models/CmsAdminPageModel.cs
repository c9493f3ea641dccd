using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Administration.Attributes;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The page form of the admin area: the page's fields, the posted buttons (Apply, Preview,
	/// Workflow, MakeNewRevision) and the workflow fields.
	/// </summary>
	[Serializable]
	public class CmsAdminPageModel
	{
		public int Id { get; set; }

		public int PublicPageId { get; set; }

		public int? ParentPageId { get; set; }

		public int TemplateId { get; set; }

		[GlobalizedRequired("Please enter name", "cms_Pages")]
		public string PageName { get; set; }

		public string PageTitle { get; set; }

		public string PageDescription { get; set; }

		public string PageKeywords { get; set; }

		public string PageUrl { get; set; }

		public string PageKey { get; set; }

		public int PageTypeKey { get; set; }

		public int PageBehaviourTypeKey { get; set; }

		public bool IsVisible { get; set; }

		public bool IsPublished { get; set; }

		public DateTime? PublishStartDate { get; set; }

		public DateTime? PublishEndDate { get; set; }

		public bool UseFileCache { get; set; }

		public int? SiteId { get; set; }

		public int? SiteGroupId { get; set; }

		public int? SystemLanguageId { get; set; }

		public CmsRedirectPageSetting RedirectSetting { get; set; }

		/// <summary>
		/// Id of the page to place this page after; 0 or less leaves the place unchanged.
		/// </summary>
		public int PageLocation { get; set; }

		public IList<CmsEntityMetaModel> Metas { get; set; }

		/// <summary>
		/// Set when the user confirmed a save that another page's PageKey warned about.
		/// </summary>
		public bool IsSaveConfirmation { get; set; }

		/// <summary>
		/// The page shown (null for a posted model); gives the view its template and controls.
		/// </summary>
		public CmsPage Page { get; private set; }

		/// <summary>
		/// The template region selected in the editor.
		/// </summary>
		public int TemplateRegionId { get; set; }

		/// <summary>
		/// The latest revision when an older revision is viewed.
		/// </summary>
		public int LatestPageId { get; set; }

		// Posted buttons: a non-empty value says which one was pressed.
		public string Apply { get; set; }

		public string Preview { get; set; }

		public string Workflow { get; set; }

		public string MakeNewRevision { get; set; }

		// Workflow fields.
		public int WorkflowTransitionId { get; set; }

		public string WorkflowNotes { get; set; }

		public int? AssignedUser { get; set; }

		public bool SendNotification { get; set; }

		public DateTime? DateApprovalDeadline { get; set; }

		public DateTime? DateReviewDeadline { get; set; }

		public CmsAdminPageModel()
		{
			IsVisible = true;
			RedirectSetting = new CmsRedirectPageSetting();
		}

		public CmsAdminPageModel(CmsPage page)
			: this(page, 0)
		{
		}

		public CmsAdminPageModel(CmsPage page, int templateRegionId)
		{
			Guard.ArgumentNotNull(page, "page");

			Page = page;
			TemplateRegionId = templateRegionId;
			Id = page.Id;
			PublicPageId = page.PublicPageId;
			ParentPageId = page.ParentPageId ?? (page.ParentPage != null ? page.ParentPage.Id : (int?)null);
			TemplateId = page.Template != null ? page.Template.Id : page.TemplateId;
			PageName = page.PageName;
			PageTitle = page.PageTitle;
			PageDescription = page.PageDescription;
			PageKeywords = page.PageKeywords;
			PageUrl = page.PageUrl;
			PageKey = page.PageKey;
			PageTypeKey = page.PageTypeKey;
			PageBehaviourTypeKey = page.PageBehaviourTypeKey;
			IsVisible = page.IsVisible;
			IsPublished = page.IsPublished;
			PublishStartDate = page.PublishStartDate;
			PublishEndDate = page.PublishEndDate;
			UseFileCache = page.UseFileCache;
			SiteId = page.SiteId;
			SiteGroupId = page.SiteGroupId;
			SystemLanguageId = page.SystemLanguageId;
			RedirectSetting = page.RedirectSetting ?? new CmsRedirectPageSetting();
			if (page.IsMetaInformationLoaded && page.EntityMetaInformation != null && page.EntityMetaInformation.Metas != null)
			{
				Metas = page.EntityMetaInformation.Metas.Select(p => new CmsEntityMetaModel
				{
					Name = p.MetaFieldName,
					Type = p.MetaFieldType,
					Value = p.EntityMetaValue
				}).ToList();
			}
		}

		/// <summary>
		/// Copies a posted model, so a failed post re-renders the form with what was sent.
		/// </summary>
		public CmsAdminPageModel(CmsAdminPageModel model)
		{
			Guard.ArgumentNotNull(model, "model");

			foreach (var property in typeof(CmsAdminPageModel).GetProperties().Where(p => p.CanRead && p.CanWrite))
			{
				property.SetValue(this, property.GetValue(model, null), null);
			}
			Page = model.Page;
		}

		/// <summary>
		/// Builds the page entity from the form.
		/// </summary>
		/// <param name="keepId">True for an edit (the page keeps its Id); false for a new page.</param>
		public CmsPage ConvertToPage(bool keepId)
		{
			return new CmsPage
			{
				Id = keepId ? Id : 0,
				PublicPageId = PublicPageId,
				ParentPageId = ParentPageId,
				TemplateId = TemplateId,
				PageName = PageName,
				PageTitle = PageTitle,
				PageDescription = PageDescription,
				PageKeywords = PageKeywords,
				PageUrl = PageUrl,
				PageKey = PageKey,
				PageTypeKey = PageTypeKey,
				PageBehaviourTypeKey = PageBehaviourTypeKey,
				IsVisible = IsVisible,
				IsPublished = IsPublished,
				PublishStartDate = PublishStartDate,
				PublishEndDate = PublishEndDate,
				UseFileCache = UseFileCache,
				SiteId = SiteId,
				SiteGroupId = SiteGroupId,
				SystemLanguageId = SystemLanguageId,
				RedirectSetting = (CmsPageBehaviourTypeKind)PageBehaviourTypeKey == CmsPageBehaviourTypeKind.Redirect ? RedirectSetting : null,
				IsLatestRevision = true
			};
		}
	}
}
