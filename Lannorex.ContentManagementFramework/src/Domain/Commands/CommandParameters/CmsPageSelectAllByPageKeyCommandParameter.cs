using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the pages with a page key within a site scope.
	/// </summary>
	public class CmsPageSelectAllByPageKeyCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject, IManagedEntityObject
	{
		public string PageKey { get; set; }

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
