namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Entity whose data belongs to one system language.
	/// </summary>
	public interface ILocalizedEntityObject
	{
		/// <summary>
		/// Language of the data; null or 0 means no language.
		/// </summary>
		int? SystemLanguageId { get; set; }
	}
}
