using System.ComponentModel;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Defines a type of page control.
	/// </summary>
	public enum CmsPageBehaviourTypeKind
	{
		/// <summary>
		/// Not defined
		/// </summary>
		[Description("Please select")]
		NotDefined = 0,

		/// <summary>
		/// Page with usual content
		/// </summary>
		[Description("Content page")]
		Content = 1,

		/// <summary>
		/// Container for another pages
		/// </summary>
		[Description("Placeholder page")]
		Placeholder = 2,

		/// <summary>
		/// Page with redirect
		/// </summary>
		[Description("Redirect page")]
		Redirect = 3
	}
}
