using System;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Group of sites that share templates, content types and users.
	/// </summary>
	[Serializable]
	public class CmsSiteGroup : CmsTrackingEntityObject
	{
		public virtual string SiteGroupName { get; set; }

		public override string TypeParameter
		{
			get { return "SiteGroup"; }
		}
	}
}
