using System;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Type of content items: its meta fields are the fields of its items.
	/// </summary>
	[Serializable]
	public class CmsContentType : CmsSiteEntityObject
	{
		/// <summary>
		/// Name of the system content type that holds the content of page controls.
		/// </summary>
		public const string PageContentSystemContentType = "PageContent";

		public virtual string ContentTypeName { get; set; }

		/// <summary>
		/// True for the types the system itself uses (e.g. for the content of page controls), which
		/// are not offered to editors.
		/// </summary>
		public virtual bool IsSystemType { get; set; }

		public override string TypeParameter
		{
			get { return "ContentType"; }
		}
	}
}
