using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects media folders (all, or the one with MediaId) within a site scope, with the contents of a mime type when MimeType is set.
	/// </summary>
	public class CmsMediaSelectCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject
	{
		public int MediaId { get; set; }

		public string MimeType { get; set; }

		public bool WithSubfolders { get; set; }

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
