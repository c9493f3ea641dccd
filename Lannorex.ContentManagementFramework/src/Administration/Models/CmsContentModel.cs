using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The content form: the content item of a content type and its meta values.
	/// </summary>
	public class CmsContentModel
	{
		public int Id { get; set; }

		public int ContentTypeId { get; set; }

		public CmsContent Content { get; set; }

		public CmsContentType ContentType { get; set; }

		public EditMode EditMode { get; set; }

		public IList<CmsEntityMetaModel> Metas { get; set; }

		public CmsContentModel()
		{
			Content = new CmsContent();
		}

		/// <summary>
		/// Loads the content with the given id, or starts a new one of the given type when id is 0.
		/// </summary>
		public CmsContentModel(int id, int contentTypeId)
		{
			Id = id;
			Content = (id > 0 ? new CmsContentService().FindOne(id) : null) ?? new CmsContent { ContentTypeId = contentTypeId };
			ContentTypeId = id > 0 ? Content.ContentTypeId : contentTypeId;
			ContentType = new CmsContentTypeService().FindOne(ContentTypeId);
			if (Content.EntityMetaInformation != null && Content.EntityMetaInformation.Metas != null)
			{
				Metas = Content.EntityMetaInformation.Metas.Select(p => new CmsEntityMetaModel
				{
					Name = p.MetaFieldName,
					Type = p.MetaFieldType,
					Value = p.EntityMetaValue
				}).ToList();
			}
		}

		/// <summary>
		/// The posted content with this model's id and content type.
		/// </summary>
		public CmsContent ToDomainEntity()
		{
			var content = Content ?? new CmsContent();
			content.Id = Id;
			content.ContentTypeId = ContentTypeId;
			return content;
		}
	}
}
