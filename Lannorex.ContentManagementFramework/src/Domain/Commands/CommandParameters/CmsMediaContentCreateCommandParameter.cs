using System;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Creates media contents in a media folder.
	/// </summary>
	public class CmsMediaContentCreateCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject, ITrackingEntityObject
	{
		public int MediaId { get; set; }

		public IEnumerable<CmsAdminMediaContent> MediaContents { get; set; }

		public int Id { get; set; }

		public int? SiteId { get; set; }

		public int? SiteGroupId { get; set; }

		public int CreatedBy { get; set; }

		public DateTime DateCreated { get; set; }

		public int? LastUpdatedBy { get; set; }

		public DateTime? DateLastUpdated { get; set; }

		/// <summary>
		/// Computed from SiteId and SiteGroupId on every read.
		/// </summary>
		public SiteAwareCategory SiteCategory
		{
			get { return this.GetCategory(); }
		}

		/// <summary>
		/// True while Id is 0.
		/// </summary>
		public bool IsNew
		{
			get { return Id == 0; }
		}
	}
}
