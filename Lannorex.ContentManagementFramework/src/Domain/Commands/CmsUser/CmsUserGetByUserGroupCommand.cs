/*
 * Names the users-by-group select and keys it on scope and group; the type argument spells out the
 * namespace because, inside this namespace, a bare CmsUser resolves to the namespace and not to
 * the domain type.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CmsUser
{
	/// <summary>
	/// Selects the users of a user group within a site scope.
	/// </summary>
	public abstract class CmsUserGetByUserGroupCommand
		: BaseEntityParameterCommand<ContentManagementFramework.Domain.CmsUser, CmsUserGetByUserGroupCommandParameter>
	{
		public override string CacheKey
		{
			// Null ids print as 0, e.g. group 1, no site, user group 6 gives
			// "SiteGroup_1;Site_0;UserGroupId_6".
			get { return string.Format("SiteGroup_{0};Site_{1};UserGroupId_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.UserGroupId); }
		}

		public override string CommandName
		{
			get { return "CmsUserGetByUserGroupCommand"; }
		}
	}
}
