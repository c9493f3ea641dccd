using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// Admin form of a meta field linked to an entity type.
	/// </summary>
	public class CmsEntityMetaFieldLinkModel
	{
		public int Id { get; set; }

		public int EntityMetaFieldId { get; set; }

		public string EntityTypeParameter { get; set; }

		[Required(ErrorMessage = @"Please enter name")]
		public string MetaFieldName { get; set; }

		public string MetaFieldType { get; set; }

		public string MetaFieldDescription { get; set; }

		public string DisplayLabel { get; set; }

		public string DefaultValue { get; set; }

		public string EditorName { get; set; }

		public bool IsSystem { get; set; }

		public bool IsRequired { get; set; }

		public bool IsAllowMultipleValues { get; set; }

		/// <summary>
		/// Ticked when the values come from a values provider.
		/// </summary>
		public bool PredefinedListOfValues { get; set; }

		public string MetaValuesProviderName { get; set; }

		public bool AddPleaseSelect { get; set; }

		public List<CmsKeyValueItem> Values { get; set; }

		/// <summary>
		/// Names of the known values providers, for the form's list.
		/// </summary>
		public IEnumerable<string> ValuesProviders { get; set; }

		/// <summary>
		/// Partial view that edits the chosen provider's settings.
		/// </summary>
		public string ValuesControl { get; set; }
	}
}
