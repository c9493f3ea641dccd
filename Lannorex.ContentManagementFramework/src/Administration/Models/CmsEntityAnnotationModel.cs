/*
 * Holds one note together with the fields that tie it to its entity (EntityId and
 * EntityTypeParameter, taken together), the group that owns it and who created it.
 */
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// One note placed on an entity's page, with its comments.
	/// </summary>
	public class CmsEntityAnnotationModel
	{
		public int Id { get; set; }

		public int EntityId { get; set; }

		public string EntityTypeParameter { get; set; }

		public string AnnotationText { get; set; }

		/// <summary>
		/// Matches the UserGroupId of a CmsAdminAnnotationColorScheme, which gives the colour the
		/// note is drawn in.
		/// </summary>
		public int UserGroupId { get; set; }

		public bool IsMinimized { get; set; }

		public int X { get; set; }

		public int Y { get; set; }

		public int Z { get; set; }

		public IEnumerable<CmsEntityAnnotationComment> Comments { get; set; }

		public string UserCreatedBy { get; set; }
	}
}
