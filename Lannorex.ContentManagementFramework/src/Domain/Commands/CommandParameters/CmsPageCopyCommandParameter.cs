using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Copies a page.
	/// </summary>
	public class CmsPageCopyCommandParameter : IEntityCommandParameter, ITrackingEntityObject
	{
		public int PageId { get; set; }

		public int CreatedBy { get; set; }

		public DateTime DateCreated { get; set; }

		public int? LastUpdatedBy { get; set; }

		public DateTime? DateLastUpdated { get; set; }

		/// <summary>
		/// Always true: the command creates, so the creation data is what gets tracked.
		/// </summary>
		public bool IsNew
		{
			get { return true; }
		}
	}
}
