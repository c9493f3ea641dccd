namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	/// <summary>
	/// Defines a general workflow state.
	/// </summary>
	public enum WorkflowStatus
	{
		/// <summary>
		/// The state is not defined.
		/// </summary>
		NotDefined = 0,

		/// <summary>
		/// The state of assignment to approve.
		/// </summary>
		Assigned = 1,

		/// <summary>
		/// The state of approved.
		/// </summary>
		Approved = 2,
	}
}
