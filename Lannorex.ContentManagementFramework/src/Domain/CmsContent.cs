using System;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Content item of a content type; its fields are the meta values of the content type.
	/// </summary>
	[Serializable]
	public class CmsContent : CmsLocalizedEntityObject
	{
		/// <summary>
		/// Meta field that holds the body of a content.
		/// </summary>
		public const string ContentBodyMetaFieldName = "ContentBody";

		private CmsContentType _contentType;

		public virtual int ContentTypeId { get; set; }

		/// <summary>
		/// Content type, loaded by ContentTypeId on first read.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public CmsContentType ContentType
		{
			get
			{
				if (_contentType == null && ContentTypeId != 0)
				{
					_contentType = new BusinessServiceFacade<CmsContentType, int>().FindOne(ContentTypeId);
				}
				return _contentType;
			}
			set
			{
				ContentTypeId = value != null ? value.Id : 0;
				_contentType = value;
			}
		}

		/// <summary>
		/// Body of the content: its "ContentBody" meta value (the text of a page content).
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string ContentBody
		{
			get { return GetMetaValue<string>(ContentBodyMetaFieldName); }
		}

		/// <summary>
		/// "Content" and the content type id: the fields, metas, revisions and view of each
		/// content type are kept under it (e.g. "Content5").
		/// </summary>
		public override string TypeParameter
		{
			get { return "Content" + ContentTypeId; }
		}
	}
}
