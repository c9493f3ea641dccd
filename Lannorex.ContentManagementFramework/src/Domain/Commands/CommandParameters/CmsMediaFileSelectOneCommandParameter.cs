using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the media file with Id within a site scope.
	/// </summary>
	public class CmsMediaFileSelectOneCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject
	{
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
