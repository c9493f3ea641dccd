/*
 * Plain mutable holder for a provider name, a settings string and an AddPleaseSelect flag, with no
 * validation; a new instance starts with null strings and false.
 */
namespace Lannorex.ContentManagementFramework.Domain.Special
{
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public class CmsEntityMetaFieldLinkValue
	{
		private string providerName;

		/// <summary>
		/// Kept as an opaque string; nothing here parses it.
		/// </summary>
		private string settings;

		private bool addPleaseSelect;

		[ComVisible(false)]
		public string ProviderName
		{
			[ComVisible(false)]
			get { return this.providerName; }
			[ComVisible(false)]
			set { this.providerName = value; }
		}

		[ComVisible(false)]
		public string Settings
		{
			[ComVisible(false)]
			get { return this.settings; }
			[ComVisible(false)]
			set { this.settings = value; }
		}

		[ComVisible(false)]
		public bool AddPleaseSelect
		{
			[ComVisible(false)]
			get { return this.addPleaseSelect; }
			[ComVisible(false)]
			set { this.addPleaseSelect = value; }
		}
	}
}
