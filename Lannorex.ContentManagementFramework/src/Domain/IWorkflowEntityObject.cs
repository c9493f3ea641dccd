using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Defines supported by CMS workflow entities behaviour.
	/// </summary>
	public interface IWorkflowEntityObject<TKey> : IEntityObject<TKey> where TKey : IComparable<TKey>, IEquatable<TKey>
	{
		/// <summary>
		/// Links the entity to its stored workflow state; null means no workflow has been created
		/// for it.
		/// </summary>
		Guid? WorkflowId { get; set; }
		/// <summary>
		/// Nullable, so entities outside any workflow can leave it unset instead of claiming true
		/// or false.
		/// </summary>
		bool? IsLatestCompletedRevision { get; set; }
	}
}
