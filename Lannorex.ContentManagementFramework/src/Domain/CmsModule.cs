using System;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Module that page controls show; ModuleViewParameters holds its stored view settings.
	/// </summary>
	[Serializable]
	public class CmsModule : CmsSiteEntityObject
	{
		public virtual string ModuleName { get; set; }

		public virtual string ModuleDescription { get; set; }

		public virtual string ModuleViewParameters { get; set; }

		/// <summary>
		/// Package the module comes with; with ModuleName it identifies the module across sites.
		/// </summary>
		public virtual string PackageId { get; set; }

		public override string TypeParameter
		{
			get { return "Module"; }
		}
	}
}
