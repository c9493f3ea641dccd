using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Media folder: holds media contents and sub folders.
	/// </summary>
	[Serializable]
	public class CmsMedia : CmsSiteEntityObject
	{
		public virtual string FolderName { get; set; }

		public virtual string Description { get; set; }

		/// <summary>
		/// Parent folder; null for a top folder.
		/// </summary>
		public virtual int? ParentMediaId { get; set; }

		/// <summary>
		/// Depth of the folder (top folders 0), as the select procedures return it.
		/// </summary>
		public virtual int Level { get; set; }

		/// <summary>
		/// Number of media contents in the folder, as the select procedures return it.
		/// </summary>
		public virtual int TotalMediaContent { get; set; }

		/// <summary>
		/// Contents and sub folders, filled by the procedures that return them.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<CmsMediaContent> MediaContents { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<CmsMedia> SubFolders { get; set; }

		public override string TypeParameter
		{
			get { return "Media"; }
		}
	}
}
