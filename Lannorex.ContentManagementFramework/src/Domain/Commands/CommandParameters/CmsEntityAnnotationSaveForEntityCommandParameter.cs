using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Saves the annotations of one entity, and deletes the annotations and comments listed for deletion.
	/// </summary>
	public class CmsEntityAnnotationSaveForEntityCommandParameter : IEntityCommandParameter, ITrackingEntityObject
	{
		public int EntityId { get; set; }

		public string EntityTypeParameter { get; set; }

		public IEnumerable<CmsEntityAnnotation> Annotations { get; set; }

		/// <summary>
		/// Ids of annotations to delete; null or empty deletes none.
		/// </summary>
		public IEnumerable<int> AnnotationsForDelete { get; set; }

		/// <summary>
		/// Ids of comments to delete; null or empty deletes none.
		/// </summary>
		public IEnumerable<int> CommentsForDelete { get; set; }

		public int CreatedBy { get; set; }

		public DateTime DateCreated { get; set; }

		public int? LastUpdatedBy { get; set; }

		public DateTime? DateLastUpdated { get; set; }

		/// <summary>
		/// Always true: the command creates, so the creation data is what gets tracked.
		/// </summary>
		public bool IsNew
		{
			get { return true; }
		}
	}
}
