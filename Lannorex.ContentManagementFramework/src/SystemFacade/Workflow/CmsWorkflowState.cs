using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.SystemFacade.Workflow
{
    /// <summary>
    /// The base class that represents current workflow state.
    /// </summary>
    [Serializable]
    public abstract class CmsWorkflowState
    {
        /// <summary>
        /// Gets workflow state name.
        /// </summary>
        public abstract string StateName { get; }

        /// <summary>
        /// Gets workflow state unique Id.
        /// </summary>
        /// <value>The workflow id.</value>
        public abstract int StateId { get; }

        /// <summary>
        /// Gets or sets the user group id.
        /// </summary>
        public virtual int? UserGroupId { get; set; }

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public virtual int? UserId { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public virtual string Notes { get; set; }

        /// <summary>
        /// Gets or sets the additional information.
        /// </summary>
        public virtual object AdditionalInformation { get; set; }

        /// <summary>
        /// Gets the additional information type.
        /// </summary>
        public virtual string AdditionalInformationType
        {
            // Base states report no type name. A subclass that fills AdditionalInformation
            // overrides this.
            get { return String.Empty; }
        }

        /// <summary>
        /// Gets the state title.
        /// </summary>
        /// <value>The state title.</value>
        public virtual string StateTitle
        {
            // Falls back to StateName, so a state that does not override the title shows its name.
            get { return StateName; }
        }

        /// <summary>
        /// Gets a value indicating whether this state is the last one.
        /// </summary>
        public virtual bool IsFinalState
        {
            // No state counts as final unless a subclass overrides this.
            get { return false; }
        }

        /// <summary>
        /// Gets collections of the workflow state transitions.
        /// </summary>
        public virtual IEnumerable<CmsWorkflowStateTransition> StateTransitions
        {
            // Returns a new empty list on every read, so a state without an override offers no
            // transitions and callers never share one collection.
            get { return new List<CmsWorkflowStateTransition>(); }
        }

        /// <summary>
        /// Runs the custom Controller code for the current state.
        /// </summary>
        public virtual void Run()
        {
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with the current <see cref="Object"/>.</param>
        /// <returns>
        /// true if the specified <see cref="Object"/> is equal to the current <see cref="Object"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            Guard.ArgumentNotNull(obj, "obj");
            // Equality rests only on StateId, so two instances with the same id compare equal even
            // if their classes differ. Stateless matches states through Equals and GetHashCode.
            return StateId.Equals((obj as CmsWorkflowState).StateId);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Built from StateId alone to stay consistent with Equals.
            return StateId.GetHashCode();
        }
    }
}
