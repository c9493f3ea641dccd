using System.Collections.Generic;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

namespace Lannorex.ContentManagementFramework.Administration.Models.MetaFields
{
	/// <summary>
	/// A source of predefined values for meta fields, found by MetaValuesProviderManager among the
	/// CMS extensions. Settings are the provider's own text, stored with the meta field link.
	/// </summary>
	public interface IMetaFieldValuesProvider
	{
		/// <summary>
		/// Name the meta field link stores to find the provider again.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Partial view that edits the provider's settings; empty when it has none.
		/// </summary>
		string AdministrationViewName { get; }

		/// <summary>
		/// Whether the editor may add new values through AddNewItem.
		/// </summary>
		bool CanAddItem { get; }

		IEnumerable<CmsKeyValueItem> GetDataSource(string settings);

		/// <summary>
		/// Adds a value and returns what the editor gets back as JSON.
		/// </summary>
		object AddNewItem(string value, string settings);

		/// <summary>
		/// Puts the settings into the view data of the settings editor.
		/// </summary>
		void SetSettings(ViewDataDictionary viewData, string settings);

		/// <summary>
		/// Reads the settings posted from the settings editor.
		/// </summary>
		string GetSettings(ControllerContext controllerContext);
	}
}
