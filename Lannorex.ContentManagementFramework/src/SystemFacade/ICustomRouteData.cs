namespace Lannorex.ContentManagementFramework.SystemFacade
{
	/// <summary>
	/// The service for processing custom routing.
	/// </summary>
	public interface ICustomRouteData
	{
		/// <summary>
		/// Null when the route does not point to a public CMS page.
		/// </summary>
		int? PublicCmsPageId { get; }
		/// <summary>
		/// Untyped route defaults object passed on to routing.
		/// </summary>
		object Defaults { get; }
		bool UseFileCache { get; }
		string Url { get; }
	}
}
