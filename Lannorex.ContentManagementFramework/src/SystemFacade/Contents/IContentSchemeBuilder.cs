namespace Lannorex.ContentManagementFramework.SystemFacade.Contents
{
	/// <summary>
	/// Defines a mechanism of acquiring content scheme of CMS controls data.
	/// </summary>
	public interface IContentSchemeBuilder
	{
		/// <summary>
		/// Switches the scheme to the given content type before names are read for it.
		/// </summary>
		void ChangeForContentType(int contentTypeId);
		/// <summary>
		/// Name of the data entity that stores content of the given type.
		/// </summary>
		string GetDataEntityName(int contentTypeId);
	}
}
