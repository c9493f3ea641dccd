using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Finds media contents by keywords, in one media folder when MediaId is set.
	/// </summary>
	public class CmsMediaContentFindByKeywordsCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject, IManagedEntityObject
	{
		public int? MediaId { get; set; }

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
