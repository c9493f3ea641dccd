using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Adds a user to user groups, or removes him from them; a write, so it has no cache key.
	/// </summary>
	public abstract class CmsUserAssignToGroupsCommand : BaseEntityParameterCommand<CmsUserInformation, CmsUserAssignToGroupsCommandParameter>
	{
		public override string CacheKey
		{
			get { return string.Empty; }
		}

		public override string CommandName
		{
			get { return "CmsUserAssignToGroupsCommand"; }
		}
	}
}
