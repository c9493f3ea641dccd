using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the domains of a site.
	/// </summary>
	public class CmsDomainGetBySiteIdCommandParameter : IEntityCommandParameter
	{
		public int SiteId { get; set; }
	}
}
