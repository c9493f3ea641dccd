using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// One meta field value as the admin forms show and post it. Type is the value's type name
	/// (resolved with Type.GetType); the binder reads Value with that type's binder.
	/// </summary>
	[ModelBinder(typeof(CmsEntityMetaModelBinder))]
	public class CmsEntityMetaModel
	{
		public string Name { get; set; }

		public string Label { get; set; }

		public string Type { get; set; }

		public object Value { get; set; }

		public bool IsRequired { get; set; }

		public string EditorName { get; set; }

		public bool CanAddNew { get; set; }

		public string MetaValuesProviderName { get; set; }

		/// <summary>
		/// Extra values for the editor template, such as the select list items.
		/// </summary>
		public object AdditionalValues { get; set; }
	}
}
