using System;
using Lannorex.ContentManagementFramework.SystemFacade.Exceptions;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.SystemFacade.Workflow
{
    /// <summary>
    /// 	The base class that represents transition from state to state.
    /// </summary>
    [Serializable]
    public abstract class CmsWorkflowStateTransition
    {
        public abstract int TransitionId { get; }
        public abstract string TransitionTitle { get; }

        /// <summary>
        /// Runs operations to associate specified <paramref name="fromState" /> with <paramref name="toState" />.
        /// </summary>
        /// <param name="fromState">From state.</param>
        /// <param name="toState">To state.</param>
        public virtual void Run(CmsWorkflowState fromState, CmsWorkflowState toState)
        {
            Guard.ArgumentNotNull(fromState, "fromState");
            Guard.ArgumentNotNull(toState, "toState");

            // A transition must change the state, so a self-transition throws. Overrides should
            // call this base method to keep the check.
            if (fromState.Equals(toState))
            {
                throw new WorkflowException(
                    string.Format("From state {0} is the same as To state {1}", fromState.StateName, toState.StateName));
            }
        }

        public override bool Equals(object obj)
        {
            Guard.ArgumentNotNull(obj, "obj");
            // Identity rests only on TransitionId, which is how Stateless matches triggers.
            return TransitionId.Equals((obj as CmsWorkflowStateTransition).TransitionId);
        }

        public override int GetHashCode()
        {
            // Built from TransitionId alone to stay consistent with Equals.
            return TransitionId.GetHashCode();
        }
    }
}
