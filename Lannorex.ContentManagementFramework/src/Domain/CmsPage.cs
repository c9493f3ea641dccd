using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Page of a site: one revision of it, with its template and page controls.
	/// </summary>
	[Serializable]
	public class CmsPage : CmsRevisionableEntityObject
	{
		/// <summary>
		/// Meta field that holds the redirect setting of a redirect page.
		/// </summary>
		public const string RedirectSettingMetaFieldName = "cmsRedirectProperty";

		private CmsTemplate _template;
		private CmsPage _parentPage;
		private CmsRedirectPageSetting _redirectSetting;

		/// <summary>
		/// Id shared by all revisions of the page.
		/// </summary>
		public virtual int PublicPageId { get; set; }

		public virtual int? ParentPageId { get; set; }

		public virtual int TemplateId { get; set; }

		public virtual string PageName { get; set; }

		public virtual string PageUrl { get; set; }

		public virtual string PageKey { get; set; }

		public virtual int PageTypeKey { get; set; }

		public virtual int PageBehaviourTypeKey { get; set; }

		/// <summary>
		/// Depth in the page tree; the root pages have level 0.
		/// </summary>
		public virtual int PageLevel { get; set; }

		public virtual bool IsVisible { get; set; }

		public virtual bool UseFileCache { get; set; }

		public virtual string PageTitle { get; set; }

		public virtual string PageDescription { get; set; }

		public virtual string PageKeywords { get; set; }

		/// <summary>
		/// Read-only columns filled by the list and revision procedures.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string ParentPageName { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public int ChildrenCount { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public string UserCreatedBy { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public string UserLastUpdatedBy { get; set; }

		/// <summary>
		/// Page type as a kind.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsPageTypeKind PageType
		{
			get { return (CmsPageTypeKind)Enum.ToObject(typeof(CmsPageTypeKind), PageTypeKey); }
		}

		/// <summary>
		/// Behaviour (content, placeholder, redirect) as a kind.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsPageBehaviourTypeKind BehaviourPageType
		{
			get { return (CmsPageBehaviourTypeKind)Enum.ToObject(typeof(CmsPageBehaviourTypeKind), PageBehaviourTypeKey); }
		}

		/// <summary>
		/// Same as <see cref="BehaviourPageType"/>.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsPageBehaviourTypeKind PageBehaviourType
		{
			get { return BehaviourPageType; }
		}

		/// <summary>
		/// True for pages that are reached at their own URL: all but the "use in navigation"
		/// redirect pages, whose address is the one they redirect to. A 301/302 redirect page keeps
		/// its own address and redirects when it is requested.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public bool IsUrlRequired
		{
			get
			{
				return BehaviourPageType != CmsPageBehaviourTypeKind.Redirect
					|| (RedirectSetting != null && (RedirectSetting.Type == PageRedirectKind.Redirect301
						|| RedirectSetting.Type == PageRedirectKind.Redirect302));
			}
		}

		/// <summary>
		/// Title shown for the page: its page title, or its name when it has none.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string Title
		{
			get { return string.IsNullOrEmpty(PageTitle) ? PageName : PageTitle; }
		}

		/// <summary>
		/// Template, loaded by TemplateId on first read; setting it sets TemplateId.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsTemplate Template
		{
			get
			{
				if (_template == null && TemplateId != 0)
				{
					_template = new BusinessServiceFacade<CmsTemplate, int>().FindOne(TemplateId);
				}
				return _template;
			}
			set
			{
				TemplateId = value != null ? value.Id : 0;
				_template = value;
			}
		}

		/// <summary>
		/// Parent page, loaded by ParentPageId on first read.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsPage ParentPage
		{
			get
			{
				if (_parentPage == null && ParentPageId.HasValue && ParentPageId.Value != 0)
				{
					_parentPage = new BusinessServiceFacade<CmsPage, int>().FindOne(ParentPageId.Value);
				}
				return _parentPage;
			}
			set
			{
				ParentPageId = value != null ? value.Id : (int?)null;
				_parentPage = value;
			}
		}

		/// <summary>
		/// Neighbours in the page tree, set by whoever builds the tree.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsPage PreviousSibling { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public CmsPage NextSibling { get; set; }

		/// <summary>
		/// Controls of the page in all regions of its template.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public IList<CmsPageControl> PageControls { get; set; }

		/// <summary>
		/// Redirect setting of a redirect page, read from its meta field on first read (null when the
		/// page has none). Setting it does not store it: the caller stores it with SetMetaValue.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsRedirectPageSetting RedirectSetting
		{
			get
			{
				if (_redirectSetting == null)
				{
					_redirectSetting = GetMetaValue<CmsRedirectPageSetting>(RedirectSettingMetaFieldName);
				}
				return _redirectSetting;
			}
			set
			{
				_redirectSetting = value;
			}
		}

		public override string TypeParameter
		{
			get { return "Page"; }
		}
	}
}
