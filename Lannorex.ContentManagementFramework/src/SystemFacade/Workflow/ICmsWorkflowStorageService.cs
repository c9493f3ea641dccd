using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.SystemFacade.Workflow
{
	/// <summary>
	/// Defines a mechanism for keeping the object workflow state.
	/// </summary>
	/// <typeparam name="TEntity">The type of the entity.</typeparam>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	public interface ICmsWorkflowStorageService<TEntity, TKey> where TEntity : class, IEntityObject<TKey> where TKey : IComparable<TKey>, IEquatable<TKey>
	{
		/// <summary>
		/// Creates the specified entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="approvalDeadline">Approval deadline.</param>
		/// <param name="reviewDeadline">Review deadline.</param>
		void Create(TEntity entity, DateTime? approvalDeadline, DateTime? reviewDeadline);

		/// <summary>
		/// Loads the workflow state of an entity by.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="allWorkflowStates">All workflow states.</param>
		/// <returns>CMS workflow state instance.</returns>
		CmsWorkflowState Load(TEntity entity, IEnumerable<CmsWorkflowState> allWorkflowStates);

		/// <summary>
		/// Saves the workflow state of enity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="workflowState">State of the workflow.</param>
		void Save(TEntity entity, CmsWorkflowState workflowState);

		/// <summary>
		/// Deletes the workflow state of entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		void Delete(TEntity entity);
	}
}
