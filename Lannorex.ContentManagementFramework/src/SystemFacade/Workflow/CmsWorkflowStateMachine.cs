using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.Domain;
using Stateless;

namespace Lannorex.ContentManagementFramework.SystemFacade.Workflow
{
    /// <summary>
    /// The base class of the workflow state machine for an entity.
    /// </summary>
    /// <typeparam name="TEntity">Entity type.</typeparam>
    /// <typeparam name="TKey">Entity key type.</typeparam>
    public abstract class CmsWorkflowStateMachine<TEntity, TKey> : ICmsWorkflowStateMachine<TEntity, TKey>, IDisposable
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Start, Stop, Create and Withdraw act only while this flag matches their expectation.
        /// Repeated calls are ignored.
        /// </summary>
        private bool _isStarted;
        private ICmsWorkflowStorageService<TEntity, TKey> _storageService;
        private StateMachine<CmsWorkflowState, CmsWorkflowStateTransition> _stateMachine;
        private CmsWorkflowState _currentState;

        /// <summary>
        /// Gets the initial workflow state.
        /// </summary>
        public abstract CmsWorkflowState InitialWorkflowState { get; }

        /// <summary>
        /// Gets all workflow states.
        /// </summary>
        public abstract IEnumerable<CmsWorkflowState> AllWorkflowStates { get; }

        /// <summary>
        /// Gets or sets the entity the workflow runs for.
        /// </summary>
        protected TEntity Entity { get; set; }

        /// <summary>
        /// Gets the current workflow state.
        /// </summary>
        public CmsWorkflowState CurrentWorkflowState
        {
            // Read from the Stateless machine, not _currentState, which only holds the state the
            // machine was built with. Valid only after Start.
            get { return _stateMachine.State; }
        }

        /// <summary>
        /// Gets the transitions permitted from the current state.
        /// </summary>
        public ReadOnlyCollection<CmsWorkflowStateTransition> AvailableTransitions
        {
            // A snapshot copied into a list, so it does not change when a later transition fires.
            get { return new ReadOnlyCollection<CmsWorkflowStateTransition>(_stateMachine.PermittedTriggers.ToList()); }
        }

        /// <summary>
        /// Creates the workflow record for the started entity.
        /// </summary>
        /// <param name="approvalDeadline">Approval deadline.</param>
        /// <param name="reviewDeadline">Review deadline.</param>
        public virtual void Create(DateTime? approvalDeadline, DateTime? reviewDeadline)
        {
            // Does nothing before Start, because the storage service is only resolved there.
            if (_isStarted)
            {
                _storageService.Create(Entity, approvalDeadline, reviewDeadline);
            }
        }

        /// <summary>
        /// Starts the workflow for the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public virtual void Start(TEntity entity)
        {
            Guard.ArgumentNotNull(entity, "entity");

            // A second Start is ignored and the first entity is kept.
            if (!_isStarted)
            {
                Entity = entity;
                _storageService = DependencyServiceLocator.Current.GetInstance<ICmsWorkflowStorageService<TEntity, TKey>>();
                // Resumes the stored state. When storage has no record, the workflow begins at
                // InitialWorkflowState.
                _currentState = _storageService.Load(entity, AllWorkflowStates) ?? InitialWorkflowState;
                _stateMachine = new StateMachine<CmsWorkflowState, CmsWorkflowStateTransition>(_currentState);
                // Init must configure the machine before use. Without configured transitions, Fire
                // rejects every trigger.
                Init(_stateMachine);
                _isStarted = true;
            }
        }

        /// <summary>
        /// Stops the workflow and saves its current state.
        /// </summary>
        public virtual void Stop()
        {
            if (_isStarted)
            {
                // Saves the state before clearing the flag, so a later Start on this instance
                // reloads it from storage.
                _storageService.Save(Entity, CurrentWorkflowState);
                _isStarted = false;
            }
        }

        /// <summary>
        /// Makes the specified transition.
        /// </summary>
        /// <param name="transition">The transition.</param>
        /// <param name="notes">The notes.</param>
        /// <param name="assignedUserId">The assigned user id.</param>
        public virtual void MakeTransition(CmsWorkflowStateTransition transition, string notes, int? assignedUserId = null)
        {
            Guard.ArgumentNotNull(transition, "transition");

            var fromState = CurrentWorkflowState;
            // The initial state's own code runs only when it is the state being left.
            if (fromState.Equals(InitialWorkflowState))
            {
                fromState.Run();
            }

            // Stateless throws if the transition is not permitted from the current state. Nothing
            // below runs in that case.
            _stateMachine.Fire(transition);

            var toState = CurrentWorkflowState;
            // Runs after the state has already changed. If it throws, the machine stays in toState
            // and the assignment below is skipped.
            transition.Run(fromState, toState);

            // Overwrites the target state's values. A missing user id clears any earlier
            // assignment.
            toState.UserId = assignedUserId;
            toState.Notes = notes;
            toState.Run();
        }

        /// <summary>
        /// Returns the workflow to the initial state.
        /// </summary>
        public virtual void Withdraw()
        {
            if (_isStarted)
            {
                // Rebuilds the machine at InitialWorkflowState. Nothing is stored until Stop runs.
                _storageService = DependencyServiceLocator.Current.GetInstance<ICmsWorkflowStorageService<TEntity, TKey>>();
                _currentState = InitialWorkflowState;
                _stateMachine = new StateMachine<CmsWorkflowState, CmsWorkflowStateTransition>(_currentState);
                Init(_stateMachine);
            }
        }

        public void Dispose()
        {
            // Disposing a started workflow calls Stop, which saves its current state.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
                _stateMachine = null;
            }
        }

        /// <summary>
        /// Configures the state machine.
        /// </summary>
        /// <param name="stateMachine">The state machine.</param>
        protected virtual void Init(StateMachine<CmsWorkflowState, CmsWorkflowStateTransition> stateMachine)
        {
        }
    }
}
