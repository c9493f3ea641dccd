using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Media content of a media folder: a named item with its main file and linked files.
	/// </summary>
	[Serializable]
	public class CmsMediaContent : CmsSiteEntityObject
	{
		public virtual int MediaId { get; set; }

		public virtual string MediaContentName { get; set; }

		/// <summary>
		/// Code by which the content is reached (media/code/{code}).
		/// </summary>
		public virtual string MetaCode { get; set; }

		public virtual string Description { get; set; }

		/// <summary>
		/// True when search engines may not index the content.
		/// </summary>
		public virtual bool BlockFromSearchEngines { get; set; }

		/// <summary>
		/// Main (primary) file and all linked files, filled by the procedures that return them.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsMediaFile MainFile { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<CmsMediaFile> LinkedFiles { get; set; }

		/// <summary>
		/// Ids of the content's tags, read by cms_sp_MediaContentSelectOne and written by the save.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public IEnumerable<int> Tags { get; set; }

		public override string TypeParameter
		{
			get { return "MediaContent"; }
		}
	}
}
