/*
 * Defines a three-state approval workflow on a Stateless state machine. The initial state can only
 * be sent for approval. The assigned state can be approved or rejected back to the initial state,
 * and the approved state has no outgoing transitions. State and transition ids are the integer
 * values of WorkflowStatus and WorkflowTransitionStatus.
 */
using System;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.SystemFacade.Workflow;
using Stateless;

namespace Lannorex.ContentManagementFramework.BizFacade.Workflow
{
    /// <summary>
    /// The approval workflow: a draft is sent for approval (WorkflowStatus.Assigned), and the
    /// reviewer approves it (WorkflowStatus.Approved, the final state that publishes the revision)
    /// or rejects it back to draft. State and transition ids are those of WorkflowStatus and
    /// WorkflowTransitionStatus, as stored in the workflow history.
    /// </summary>
    public class BaseApprovalWorkflowService<TEntity, TKey> : CmsWorkflowStateMachine<TEntity, TKey>
        where TEntity : class, IWorkflowEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// New instances on every read, so values loaded for one entity never reach another.
        /// </summary>
        public override CmsWorkflowState InitialWorkflowState
        {
            get { return new CmsWorkflowInitialState(); }
        }

        public override IEnumerable<CmsWorkflowState> AllWorkflowStates
        {
            get { return new[] { InitialWorkflowState, new AssignedState(), new ApprovedState() }; }
        }

        /// <summary>
        /// Each call configures the machine with new state objects; Reject leads back to the same
        /// initial instance that SendForApproval leaves from.
        /// </summary>
        protected override void Init(StateMachine<CmsWorkflowState, CmsWorkflowStateTransition> stateMachine)
        {
            var initial = InitialWorkflowState;
            var assigned = new AssignedState();
            var approved = new ApprovedState();

            stateMachine.Configure(initial)
                .Permit(new Transition(WorkflowTransitionStatus.SendForApproval, "Send for approval"), assigned);
            // Approved is never configured, so no transition is permitted once a revision is
            // there.
            stateMachine.Configure(assigned)
                .Permit(new Transition(WorkflowTransitionStatus.Approve, "Approve"), approved)
                .Permit(new Transition(WorkflowTransitionStatus.Reject, "Reject"), initial);
        }

        [Serializable]
        private class AssignedState : CmsWorkflowState
        {
            public override string StateName
            {
                get { return "Assigned"; }
            }

            public override string StateTitle
            {
                get { return "Waiting for approval"; }
            }

            public override int StateId
            {
                get { return (int)WorkflowStatus.Assigned; }
            }
        }

        [Serializable]
        private class ApprovedState : CmsWorkflowState
        {
            public override string StateName
            {
                get { return "Approved"; }
            }

            public override int StateId
            {
                get { return (int)WorkflowStatus.Approved; }
            }

            /// <summary>
            /// The only state marked final; it keeps the StateTitle of CmsWorkflowState because it
            /// overrides none.
            /// </summary>
            public override bool IsFinalState
            {
                get { return true; }
            }
        }

        /// <summary>
        /// A transition is its WorkflowTransitionStatus as an int plus the title shown for it;
        /// Approve, for example, gets TransitionId (int)WorkflowTransitionStatus.Approve.
        /// </summary>
        [Serializable]
        private class Transition : CmsWorkflowStateTransition
        {
            private readonly int _transitionId;
            private readonly string _transitionTitle;

            /// <summary>
            /// Both values are fixed at construction; the three transitions built in Init differ
            /// only in status and title.
            /// </summary>
            public Transition(WorkflowTransitionStatus status, string title)
            {
                _transitionId = (int)status;
                _transitionTitle = title;
            }

            public override int TransitionId
            {
                get { return _transitionId; }
            }

            public override string TransitionTitle
            {
                get { return _transitionTitle; }
            }
        }
    }
}
