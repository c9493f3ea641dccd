/*
 * Names the lookup of a user with his groups and keys it on site scope and login name.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects a user with his groups by login name.
	/// </summary>
	public abstract class CmsUserGetInformationCommand : BaseEntityParameterCommand<CmsUserInformation, CmsUserGetInformationCommandParameter>
	{
		public override string CacheKey
		{
			// Null ids print as 0, and the login name goes in as given, so names that differ only
			// in case give different keys.
			get { return string.Format("SiteGroup_{0};Site_{1};LoginName_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.LoginName); }
		}

		public override string CommandName
		{
			get { return "CmsUserGetInformationCommand"; }
		}
	}
}
