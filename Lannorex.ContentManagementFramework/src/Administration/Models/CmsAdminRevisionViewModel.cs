/*
 * Holds a revision summary for the admin screens. The constructor fills only the date and the
 * three status flags from a revisionable entity, so Id, LatestRevisionId, EntityName and Author
 * stay at their defaults until set.
 */
using System;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	[Serializable]
	public class CmsAdminRevisionViewModel
	{
		public int Id { get; set; }

		public int LatestRevisionId { get; set; }

		public string EntityName { get; set; }

		public string Author { get; set; }

		public DateTime CreationDate { get; set; }

		public bool IsLatestRevision { get; set; }

		public bool IsLatestCompletedRevision { get; set; }

		public bool IsPublished { get; set; }

		public CmsAdminRevisionViewModel(CmsRevisionableEntityObject entity)
		{
			Guard.ArgumentNotNull(entity, "entity");

			// Uses the last update time, falling back to the creation time when the entity has
			// none, and reads missing flags as false.
			CreationDate = entity.DateLastUpdated.GetValueOrDefault(entity.DateCreated);
			IsLatestRevision = entity.IsLatestRevision.GetValueOrDefault();
			IsLatestCompletedRevision = entity.IsLatestCompletedRevision.GetValueOrDefault();
			IsPublished = entity.IsCurrentlyPublished;
		}
	}
}
