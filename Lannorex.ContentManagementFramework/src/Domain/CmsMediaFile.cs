using System;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Uploaded file: OriginalFileName is the name it was uploaded with, LinkedFileName the name
	/// it is stored under.
	/// </summary>
	[Serializable]
	public class CmsMediaFile : CmsSiteEntityObject
	{
		private CmsMimeType _mimeType;

		public virtual int? MimeTypeId { get; set; }

		public virtual string OriginalFileName { get; set; }

		public virtual string LinkedFileName { get; set; }

		/// <summary>
		/// Size in bytes.
		/// </summary>
		public virtual long FileSize { get; set; }

		/// <summary>
		/// Image size in pixels; null for files that are not images.
		/// </summary>
		public virtual int? Height { get; set; }

		public virtual int? Width { get; set; }

		/// <summary>
		/// True for the main file of a media content, as the link to the content says.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public bool IsPrimary { get; set; }

		/// <summary>
		/// True when search engines may not index the file.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public bool BlockFromSearchEngines { get; set; }

		/// <summary>
		/// Mime type, found by MimeTypeId among all mime types on first read (their repository
		/// only lists them); setting it sets MimeTypeId.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsMimeType MimeType
		{
			get
			{
				if (_mimeType == null && MimeTypeId.HasValue && MimeTypeId.Value != 0)
				{
					_mimeType = new BusinessServiceFacade<CmsMimeType, int>().FindAll().FirstOrDefault(p => p.Id == MimeTypeId.Value);
				}
				return _mimeType;
			}
			set
			{
				MimeTypeId = value != null ? value.Id : (int?)null;
				_mimeType = value;
			}
		}

		/// <summary>
		/// Content type (e.g. "image/png") of the file's mime type; null when it has none.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string ContentType
		{
			get { return MimeType != null ? MimeType.ContentType : null; }
		}

		/// <summary>
		/// True when the file's mime type is an image type.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public bool IsImage
		{
			get { return MimeType != null && MimeType.IsImage; }
		}

		/// <summary>
		/// Extension of the stored file in lower case without the dot, e.g. "pdf"; null when it
		/// has none.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string FileType
		{
			get
			{
				var extension = Path.GetExtension(LinkedFileName ?? string.Empty).TrimStart('.');
				return extension.Length > 0 ? extension.ToLowerInvariant() : null;
			}
		}

		/// <summary>
		/// Address the site serves the file at: "/mediafile/id/{Id}.{FileType}".
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string FrontEndUrl
		{
			get { return string.Format("/mediafile/id/{0}.{1}", Id, FileType); }
		}

		public override string TypeParameter
		{
			get { return "MediaFile"; }
		}
	}
}
