/*
 * Holds fixed group-name strings as compile-time constants, so callers share one spelling for each
 * predefined group.
 */
namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	/// <summary>
	/// Defines predefined user group names.
	/// </summary>
	public static class PredefinedUserGroups
	{
		public const string AdministrationAccess = "Administration access";
		/// <summary>
		/// The constant name is singular but its value is the plural "Developers".
		/// </summary>
		public const string Developer = "Developers";
		public const string SiteAdministrator = "Site administrators";
		public const string WorkflowReviewers = "Workflow reviewers";
		public const string PowerUser = "Power user";
	}
}
