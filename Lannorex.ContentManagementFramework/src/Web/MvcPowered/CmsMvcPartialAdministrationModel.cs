using System;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// What the page editor shows for an MVC partial, MVC action or module control: the view or
	/// action it renders and the view model the editor may change.
	/// </summary>
	[Serializable]
	public class CmsMvcPartialAdministrationModel
	{
		public int PageControlId { get; set; }

		public string PartialViewName { get; set; }

		public string PartialAdministrationViewName { get; set; }

		/// <summary>
		/// Type name of the view model (Type.GetType form).
		/// </summary>
		public string PartialModelType { get; set; }

		public object PartialViewModel { get; set; }

		public string ActionController { get; set; }

		public string ActionName { get; set; }

		public int? ModuleId { get; set; }

		public string ModuleName { get; set; }

		public string ModuleDescription { get; set; }
	}
}
