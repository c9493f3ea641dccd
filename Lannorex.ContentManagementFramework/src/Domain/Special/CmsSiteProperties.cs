using System;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Properties of a site, stored in the site's "cmsSiteProperties" meta field.
	/// </summary>
	[Serializable]
	public class CmsSiteProperties
	{
		/// <summary>
		/// Address (host name) of the site.
		/// </summary>
		public string SiteUrl { get; set; }

		public override string ToString()
		{
			// The stored form of the properties, as meta values are saved with ToString.
			return this.StoreMe();
		}
	}
}
