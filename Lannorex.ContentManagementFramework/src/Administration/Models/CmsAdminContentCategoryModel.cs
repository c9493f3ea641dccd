using System;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Remembers (through SaveMemento) which content type the category list was opened for, so
	/// that categories added later go to that type.
	/// </summary>
	[Serializable]
	public class CmsAdminContentCategoryModel
	{
		public int ContentTypeId { get; set; }
	}
}
