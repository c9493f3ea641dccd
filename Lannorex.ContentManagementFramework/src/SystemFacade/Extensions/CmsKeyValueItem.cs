namespace Lannorex.ContentManagementFramework.SystemFacade.Extensions
{
	/// <summary>
	/// Key and value of one choice in a list of values (e.g. of a meta field).
	/// </summary>
	public class CmsKeyValueItem
	{
		public string Key { get; set; }

		public string Value { get; set; }

		public bool Selected { get; set; }
	}
}
