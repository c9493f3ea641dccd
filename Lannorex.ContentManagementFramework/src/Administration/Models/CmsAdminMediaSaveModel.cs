using System.ComponentModel.DataAnnotations;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The media folder form. A non-empty Delete means the delete button was pressed.
	/// </summary>
	public class CmsAdminMediaSaveModel
	{
		public int Id { get; set; }

		public int? ParentMediaId { get; set; }

		[Required(ErrorMessage = @"Please enter folder name")]
		public string FolderName { get; set; }

		public string Description { get; set; }

		public string Delete { get; set; }

		public CmsMedia ConvertToMedia()
		{
			return new CmsMedia
			{
				Id = Id,
				ParentMediaId = ParentMediaId,
				FolderName = FolderName,
				Description = Description
			};
		}
	}
}
