using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Removes media files by their ids.
	/// </summary>
	public class CmsMediaFileRemoveByIdsCommandParameter : IEntityCommandParameter
	{
		/// <summary>
		/// Comma separated ids, e.g. "1,2,3".
		/// </summary>
		public string Ids { get; set; }
	}
}
