using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Link of a media file to a media content; IsPrimary marks the content's main file.
	/// </summary>
	[Serializable]
	public class CmsMediaContentFileLink : Int32EntityObject
	{
		public virtual int MediaContentId { get; set; }

		public virtual int MediaFileId { get; set; }

		public virtual bool IsPrimary { get; set; }

		public override string TypeParameter
		{
			get { return "MediaContentFileLink"; }
		}
	}
}
