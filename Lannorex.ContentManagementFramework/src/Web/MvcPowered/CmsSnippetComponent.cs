namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Web.Mvc;
	using BizFacade.Services;
	using BizFacade.Services.Contents;
	using Domain;

	/// <summary>
	/// Renders the content items of one content type, named in the view, through the inline
	/// template.
	/// </summary>
	public class CmsSnippetComponent : CmsMvcBaseComponent<CmsSnippetComponent, IEnumerable<GenericCmsEntity>>
	{
		#region Переопределенные

		protected override IEnumerable<GenericCmsEntity> Value
		{
			get
			{
				IEnumerable<GenericCmsEntity> workingValue = new List<GenericCmsEntity>();
				if (!string.IsNullOrEmpty(_contentType))
				{
					// Names are matched without regard to case; an unknown name renders nothing.
					var contentType = new CmsContentTypeService().FindAll()
						.FirstOrDefault(p => _contentType.Equals(p.ContentTypeName, StringComparison.OrdinalIgnoreCase));
					if (contentType != null)
					{
						workingValue = GenericContentService.GetAll(contentType.Id).ToList();
					}
				}

				base.Value = workingValue;
				return workingValue;
			}
		}

		#endregion

		#region Конструкторы

		public CmsSnippetComponent(HtmlHelper htmlHelper, string contentType)
			: base(htmlHelper)
		{
			_contentType = contentType;
			Component = this;
		}

		#endregion

		#region Поля

		private readonly string _contentType;

		#endregion
	}
}
