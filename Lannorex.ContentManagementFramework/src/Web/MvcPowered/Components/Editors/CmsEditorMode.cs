namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Editors
{
	/// <summary>
	/// Defines a mode of text editor rendering.
	/// </summary>
	public enum CmsEditorMode
	{
		/// <summary>
		/// Selects the Telerik rich editor or a plain text box.
		/// </summary>
		Telerik,
		SimpleTextBox
	};
}
