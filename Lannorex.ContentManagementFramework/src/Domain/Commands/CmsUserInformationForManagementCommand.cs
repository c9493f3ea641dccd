/*
 * Abstract command that names the user-management query and builds its cache key from every scope,
 * id, paging and sorting field of its parameter. A cached page or single user is therefore looked
 * up by all of these values together.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects one page of the user list for management, sorted, or the user with Id.
	/// </summary>
	public abstract class CmsUserInformationForManagementCommand : BaseEntityParameterCommand<CmsUserInformation, CmsUserInformationForManagementCommandParameter>
	{
		public override string CacheKey
		{
			// A null site or group id is turned into 0, so null and 0 give the same key; for
			// example, SiteGroupId null with SiteId 3 gives "SiteGroup_0;Site_3;...".
			get { return string.Format("SiteGroup_{0};Site_{1};UserId_{2};Page_{3};PageCapacity_{4};Sort_{5}_{6}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.Id, CommandParameter.CurrentPage, CommandParameter.PageCapacity, CommandParameter.SortField, CommandParameter.SortDirection); }
		}

		public override string CommandName
		{
			get { return "CmsUserInformationForManagementCommand"; }
		}
	}
}
