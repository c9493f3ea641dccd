using System;

namespace Lannorex.ContentManagementFramework.SystemFacade.Workflow
{
    /// <summary>
    /// The initial workflow state.
    /// </summary>
    [Serializable]
    public class CmsWorkflowInitialState : CmsWorkflowState
    {
        /// <summary>
        /// Gets the state title.
        /// </summary>
        public override string StateTitle
        {
            // Users see "Draft" while StateName stays "Initial".
            get { return "Draft"; }
        }

        /// <summary>
        /// Gets workflow state name.
        /// </summary>
        public override string StateName
        {
            get { return "Initial"; }
        }

        /// <summary>
        /// Gets workflow state unique Id.
        /// </summary>
        public override int StateId
        {
            // Id 0 identifies this state. Any other state given id 0 would compare equal to it.
            get { return 0; }
        }
    }
}
