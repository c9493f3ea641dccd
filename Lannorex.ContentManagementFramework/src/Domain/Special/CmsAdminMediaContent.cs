using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// One media content as the administration form edits it: its texts, its (main) file and
	/// the ids of its tags.
	/// </summary>
	[Serializable]
	public class CmsAdminMediaContent
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public string MetaCode { get; set; }

		public bool BlockFromSearchEngines { get; set; }

		/// <summary>
		/// Id of the uploaded media file that becomes the content's main file.
		/// </summary>
		public int FileId { get; set; }

		public IEnumerable<int> Tags { get; set; }
	}
}
