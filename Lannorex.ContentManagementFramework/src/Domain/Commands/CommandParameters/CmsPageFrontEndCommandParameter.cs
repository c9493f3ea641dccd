using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the page shown at a URL within a site scope and language.
	/// </summary>
	public class CmsPageFrontEndCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject, ILocalizedEntityObject
	{
		public string PageUrl { get; set; }

		public int? SystemLanguageId { get; set; }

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
