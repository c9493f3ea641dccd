/*
 * Names the all-templates select and keys it only on the site group and the site.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects the templates of a site scope.
	/// </summary>
	public abstract class CmsTemplateSelectAllCommand : BaseEntityParameterCommand<CmsTemplate, CmsTemplateSelectAllCommandParameter>
	{
		public override string CacheKey
		{
			// Null ids print as 0, so the key cannot tell a missing id from 0; group 4 with no
			// site gives "SiteGroup_4;Site_0".
			get { return string.Format("SiteGroup_{0};Site_{1}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault()); }
		}

		public override string CommandName
		{
			get { return "CmsTemplateSelectAllCommand"; }
		}
	}
}
