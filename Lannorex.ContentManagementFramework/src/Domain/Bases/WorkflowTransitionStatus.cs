namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	/// <summary>
	/// Defines possible direction in workflow.
	/// </summary>
	public enum WorkflowTransitionStatus
	{
		/// <summary>
		/// State is not defined.
		/// </summary>
		NotDefined = 0,

		/// <summary>
		/// State of assignment to approve. 
		/// </summary>
		SendForApproval = 1,

		/// <summary>
		/// State of completely approving by current owner.
		/// </summary>
		Approve = 2,

		/// <summary>
		/// State of rejecting during review.
		/// </summary>
		Reject = 3
	}
}
