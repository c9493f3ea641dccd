using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Node of the administration site map (menu).
	/// </summary>
	[Serializable]
	public class CmsSiteAdminMap : Int32EntityObject
	{
		/// <summary>
		/// Parent node; null for the root.
		/// </summary>
		public virtual int? ParentNodeId { get; set; }

		public virtual string NodeTitle { get; set; }

		public virtual string NodeUrl { get; set; }

		public virtual bool IsVisible { get; set; }

		public virtual bool IsSpecial { get; set; }

		/// <summary>
		/// Node added by an administrator rather than shipped with the system.
		/// </summary>
		public virtual bool IsCustom { get; set; }

		/// <summary>
		/// Depth of the node (root 0) and whether it has children, as the select procedures return
		/// them; neither is stored.
		/// </summary>
		public virtual int Level { get; set; }

		public virtual bool HasChildren { get; set; }

		public override string TypeParameter
		{
			get { return "SiteAdminMap"; }
		}
	}
}
