using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects the administration site map nodes a user may see.
	/// </summary>
	public abstract class CmsSiteAdminMapSelectForUserCommand : BaseEntityParameterCommand<CmsSiteAdminMap, CmsSiteAdminMapSelectForUserCommandParameter>
	{
		public override string CacheKey
		{
			get { return string.Format("UserId_{0}", CommandParameter.UserId); }
		}

		public override string CommandName
		{
			get { return "CmsSiteAdminMapSelectForUserCommand"; }
		}
	}
}
