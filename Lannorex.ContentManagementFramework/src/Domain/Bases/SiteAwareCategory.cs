using System;

namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	/// <summary>
	/// Defines a category of assignment an object to application site.
	///</summary>
	[Serializable]
	public enum SiteAwareCategory
	{
		/// <summary>
		/// Localization is not defined.
		/// </summary>
		NotDefined = 0,

		/// <summary>
		/// The entity is localized on a strict site.
		/// </summary>
		Site = 1,

		/// <summary>
		/// The entity is associated with a site group.
		/// </summary>
		SiteGroup = 2,

		/// <summary>
		/// The entity is associated with all site groups.
		/// </summary>
		AllSiteGroups = 3
	}
}
