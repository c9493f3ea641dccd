using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Updates the revision flags and workflow of one revision of an entity.
	/// </summary>
	public class CmsEntityRevisionUpdateCommandParameter : IEntityCommandParameter
	{
		public int EntityId { get; set; }

		public string EntityTypeParameter { get; set; }

		public bool? IsLatestRevision { get; set; }

		public bool? IsLatestCompletedRevision { get; set; }

		public Guid? WorkflowId { get; set; }

		/// <summary>
		/// True discards the revision (a draft): it is marked deleted and the page's live revision,
		/// else its newest one left, becomes the latest. Null leaves the flag as it is. Only the page
		/// command (cms_sp_PageRevisionSave) sends it.
		/// </summary>
		public bool? IsDeleted { get; set; }
	}
}
