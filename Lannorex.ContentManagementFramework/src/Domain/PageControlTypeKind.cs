using System.ComponentModel;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Defines a type of page control
	/// </summary>
	public enum PageControlTypeKind
	{
		/// <summary>
		/// Default for an unset value; it has no Description, unlike the user-selectable kinds.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// html/xml content control
		/// </summary>
		[Description("Content")]
		Content = 1,

		/// <summary>
		/// shared text content control
		/// </summary>
		[Description("Snippet")]
		Snippet = 2,

		/// <summary>
		/// media content control
		/// </summary>
		[Description("Media content")]
		Media = 3,

		/// <summary>
		/// aspx page, cms controls from System.Web.UI
		/// </summary>
		[Description("Form")]
		WebForm = 4,

		/// <summary>
		/// mvc partial
		/// </summary>
		[Description("Partial control")]
		MvcPartial = 5,

		/// <summary>
		/// mvc action
		/// </summary>
		[Description("Action control")]
		MvcAction = 6,

		/// <summary>
		/// Compositional page modules
		/// </summary>
		[Description("Module")]
		ModulePart = 7,

		/// <summary>
		/// Part of page for preview
		/// </summary>
		TemplateRegionPreview = 8,

		/// <summary>
		/// ContentModule
		/// </summary>
		[Description("Content module")]
		ContentModule = 9,
	}
}
