using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The notes of one entity as posted for saving, with the ids of notes and comments to delete.
	/// </summary>
	[Serializable]
	public class CmsAdminAnnotationSaveModel
	{
		public int EntityId { get; set; }

		public string EntityTypeParameter { get; set; }

		public IList<CmsAdminAnnotationForSaveModel> Notes { get; set; }

		public IList<int> AnnotationsForDelete { get; set; }

		public IList<int> CommentsForDelete { get; set; }
	}
}
