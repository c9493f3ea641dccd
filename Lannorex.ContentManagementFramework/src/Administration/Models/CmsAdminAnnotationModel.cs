using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The notes of one entity together with the group colours and the current user's group.
	/// </summary>
	public class CmsAdminAnnotationModel
	{
		public int EntityId { get; set; }

		public string EntityTypeParameter { get; set; }

		public CmsUser CurrentUser { get; set; }

		public int CurrentUserGroupId { get; set; }

		public IEnumerable<CmsAdminAnnotationColorScheme> ColorDefinitions { get; set; }

		public IEnumerable<CmsEntityAnnotationModel> Notes { get; set; }
	}
}
