using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.SystemFacade.Workflow
{
	/// <summary>
	/// Defines a mechanism of controlling an entity workflow state.
	/// </summary>
	/// <typeparam name="TEntity">The type of the entity.</typeparam>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	public interface ICmsWorkflowStateMachine<TEntity, TKey> : IDisposable where TEntity : class, IEntityObject<TKey> where TKey : IComparable<TKey>, IEquatable<TKey>
	{
		/// <summary>
		/// Gets an initial workflow state.
		/// </summary>
		CmsWorkflowState InitialWorkflowState { get; }

		/// <summary>
		/// Gets a current workflow state.
		/// </summary>
		CmsWorkflowState CurrentWorkflowState { get; }

		/// <summary>
		/// Gets the collection of possible workflow state.
		/// </summary>
		IEnumerable<CmsWorkflowState> AllWorkflowStates { get; }

		/// <summary>
		/// Gets available transition for the current state.
		/// </summary>
		ReadOnlyCollection<CmsWorkflowStateTransition> AvailableTransitions { get; } 
		
		/// <summary>
		/// Creates the initial workflow state for the entity.
		/// </summary>
		/// <param name="approvalDeadline">The date of expiring of the approve to editor.</param>
		/// <param name="reviewDeadline">The date of expiring of the approve to administrator.</param>
		void Create(DateTime? approvalDeadline, DateTime? reviewDeadline);

		/// <summary>
		/// Starts a tracking the enitity state.
		/// </summary>
		/// <param name="entity">The entity for tracking.</param>
		void Start(TEntity entity);

		/// <summary>
		/// Stops tracking entity.
		/// </summary>
		void Stop();

		/// <summary>
		/// Performs workflow action.
		/// </summary>
		/// <param name="transition">Transition workflow instance.</param>
		/// <param name="notes">Notes regarding worflow action.</param>
		/// <param name="assignedUserId">The user to which the workflow state will be assigned.</param>
		void MakeTransition(CmsWorkflowStateTransition transition, string notes, int? assignedUserId = null);

		/// <summary>
		/// Withdraws the workflow.
		/// </summary>
		void Withdraw();
	}
}
