namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Marks an entity type that is a content item (an instance of a content type), so that it is
	/// stored and named as content.
	/// </summary>
	public interface IContentItem
	{
		/// <summary>
		/// Id shared by all revisions of the content item.
		/// </summary>
		int PublicContentId { get; }
	}
}
