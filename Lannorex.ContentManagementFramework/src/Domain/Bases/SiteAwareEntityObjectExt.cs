namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	/// <summary>
	/// Works out the site category of a site aware object from its site fields.
	/// </summary>
	public static class SiteAwareEntityObjectExt
	{
		/// <summary>
		/// A site id (other than 0) gives Site, else a site group id (other than 0) gives SiteGroup,
		/// else the object belongs to all site groups.
		/// </summary>
		public static SiteAwareCategory GetCategory(this ISiteAwareEntityObject entity)
		{
			if (entity.SiteId.GetValueOrDefault() != 0)
			{
				return SiteAwareCategory.Site;
			}
			return entity.SiteGroupId.GetValueOrDefault() != 0 ? SiteAwareCategory.SiteGroup : SiteAwareCategory.AllSiteGroups;
		}
	}
}
