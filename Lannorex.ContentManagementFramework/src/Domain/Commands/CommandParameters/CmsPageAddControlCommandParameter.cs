/*
 * Parameter object with everything needed to place one control into a template region of a page.
 * It holds the control's content, view and model values, its order and caption. It also holds the
 * site scope, language and creation tracking that the shared interfaces ask for.
 */
using System;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Adds a control to a region of a page.
	/// </summary>
	public class CmsPageAddControlCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject, ILocalizedEntityObject, ITrackingEntityObject
	{
		public int PageId { get; set; }

		public int TemplateRegionId { get; set; }

		public int PageControlTypeKey { get; set; }

		public int? ContentId { get; set; }

		public int? ModuleId { get; set; }

		public string PageControlContent { get; set; }

		public string PageControlViewValue { get; set; }

		public string PageControlModelValue { get; set; }

		public int PageControlOrder { get; set; }

		public string AdminCaption { get; set; }

		public bool IsLatestCompletedRevision { get; set; }

		public bool IsPublished { get; set; }

		/// <summary>
		/// Null or 0 means the control belongs to no language, as ILocalizedEntityObject defines
		/// it.
		/// </summary>
		public int? SystemLanguageId { get; set; }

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
			// Any nonzero Id makes the parameter count as an update rather than a creation for
			// ITrackingEntityObject.
			get { return Id == 0; }
		}
	}
}
