using System.ComponentModel;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Defines the redirect kind of CMS page.
	/// </summary>
	public enum PageRedirectKind
	{
		/// <summary>
		/// Not defined
		/// </summary>
		NotDefined = 0,

		/// <summary>
		/// Without real forwarding
		/// </summary>
		[Description("Use in navigation")]
		PresentOnly = 1,

		/// <summary>
		/// Using 301 error
		/// </summary>
		[Description("301 Redirect")]
		Redirect301 = 2,

		/// <summary>
		/// Using 302 error
		/// </summary>
		[Description("302 Redirect")]
		Redirect302 = 3
	}
}
