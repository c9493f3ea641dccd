using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the site reached under a host name.
	/// </summary>
	public class CmsSiteSelectForHostnameCommandParameter : IEntityCommandParameter
	{
		public string Hostname { get; set; }
	}
}
