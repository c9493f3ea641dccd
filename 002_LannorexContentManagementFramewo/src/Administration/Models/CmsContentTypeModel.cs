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

		public CmsContentType ToDomainEntity()
		{
			return new CmsContentType
			{
				Id = Id,
				ContentTypeName = ContentTypeName,
				SiteId = SiteId,
				SiteGroupId = SiteGroupId
			};
		}
	}
}
