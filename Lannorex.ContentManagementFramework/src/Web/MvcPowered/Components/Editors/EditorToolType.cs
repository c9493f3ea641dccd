using System;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Editors
{
	/// <summary>
	/// Defines a tool diapason.
	/// </summary>
	[Serializable]
	public enum EditorToolType
	{
		/// <summary>
		/// Selects which group of editor tools is shown.
		/// </summary>
		Standard,
		Styles,
		Snippets,
		Custom
	};
}
