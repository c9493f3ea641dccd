using System.ComponentModel.DataAnnotations;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The content type form.
	/// </summary>
	public class CmsContentTypeModel : CmsSiteAwareModel
	{
		[Required(ErrorMessage = @"Please enter name")]
		public string ContentTypeName { get; set; }

		/// <summary>
		/// Fills the form from the stored content type; an unknown id leaves it empty.
		/// </summary>
		public void Init(int id)
		{
			var contentType = new CmsContentTypeService().FindOne(id);
			if (contentType != null)
			{
				Id = contentType.Id;
				ContentTypeName = contentType.ContentTypeName;
				SiteId = contentType.SiteId;
				SiteGroupId = contentType.SiteGroupId;
			}
		}

		/// <summary>
		/// The content type with the form's values; an edit starts from the stored type, so what
		/// the form does not carry (its creation stamp) is kept.
		/// </summary>
		public CmsContentType ToDomainEntity()
		{
			var entity = (Id > 0 ? new CmsContentTypeService().FindOne(Id) : null) ?? new CmsContentType { Id = Id };
			entity.ContentTypeName = ContentTypeName;
			entity.SiteId = SiteId;
			entity.SiteGroupId = SiteGroupId;
			return entity;
		}
	}
}
