using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Moves the controls of the previous revision of a page to the regions of the latest one.
	/// </summary>
	public class CmsPageControlsChangeTemplateRegionsCommandParameter : IEntityCommandParameter
	{
		public int PreviousPageId { get; set; }

		public int LatestPageId { get; set; }
	}
}
