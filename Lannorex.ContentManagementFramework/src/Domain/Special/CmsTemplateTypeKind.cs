using System.ComponentModel;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
	/// <summary>
	/// Type of data contract of CMS Template.
	/// </summary>
	public enum CmsTemplateTypeKind
	{
		/// <summary>
		/// Not defined
		/// </summary>
		[Description("Please select")]
		NotDefined = 0,

		/// <summary>
		/// A type of template with Web Forms
		/// </summary>
		[Description("aspx master page")]
		WebForm = 1,

		/// <summary>
		/// A type of template with MVC Partial View
		/// </summary>
		[Description("mvc master page")]
		MvcForm = 2,

		/// <summary>
		/// A type of template with MVC Razor
		/// </summary>
		[Description("mvc razor")]
		MvcRazor = 3
	}
}
