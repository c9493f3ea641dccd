using System;
using Lannorex.ContentManagementFramework.Domain.Bases;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Base of admin models for entities that belong to a site or a site group.
	/// </summary>
	[Serializable]
	public abstract class CmsSiteAwareModel
	{
		public int Id { get; set; }

		public int? SiteId { get; set; }

		public int? SiteGroupId { get; set; }

		/// <summary>
		/// Chosen in the form; says whether SiteId, SiteGroupId or neither applies when the entity
		/// is stored.
		/// </summary>
		public SiteAwareCategory SiteCategory { get; set; }
	}
}
