using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the media files of media folders.
	/// </summary>
	public class CmsMediaFileSelectByFolderIdsCommandParameter : IEntityCommandParameter
	{
		/// <summary>
		/// Comma separated folder ids, e.g. "1,2,3".
		/// </summary>
		public string Ids { get; set; }
	}
}
