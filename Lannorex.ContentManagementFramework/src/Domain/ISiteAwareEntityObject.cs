/*
 * Describes an entity tied to a site or a site group through nullable ids, with SiteCategory
 * telling which applies.
 */
using Lannorex.ContentManagementFramework.Domain.Bases;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// AssociatedSite Aware entity interface.
	/// </summary>
	public interface ISiteAwareEntityObject
	{
		int Id { get; set; }
		int? SiteGroupId { get; set; }
		int? SiteId { get; set; }
		SiteAwareCategory SiteCategory { get; }
	}
}
