using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the sites a user may work on.
	/// </summary>
	public class CmsSiteSelectForUserCommandParameter : IEntityCommandParameter
	{
		public int UserId { get; set; }
	}
}
