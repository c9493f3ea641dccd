using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Searches entities of a type by text within a site scope.
	/// </summary>
	public class CmsEntitySearchCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject, IManagedEntityObject
	{
		public string SearchQuery { get; set; }

		public bool IsInAdministrationArea { get; set; }

		public int Id { get; set; }

		public int? SiteId { get; set; }

		public int? SiteGroupId { get; set; }

		/// <summary>
		/// Computed from SiteId and SiteGroupId on every read.
		/// </summary>
		public SiteAwareCategory SiteCategory
		{
			get { return this.GetCategory(); }
		}
	}
}
