/*
 * Names the one-template select and keys it on the site scope plus the template id.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects one template with its regions.
	/// </summary>
	public abstract class CmsTemplateSelectOneCommand : BaseEntityParameterCommand<CmsTemplate, CmsTemplateSelectOneCommandParameter>
	{
		public override string CacheKey
		{
			// Null group or site ids print as 0 and TemplateId goes in as it is, so group 1, site
			// 2, template 7 gives "SiteGroup_1;Site_2;TemplateId_7".
			get { return string.Format("SiteGroup_{0};Site_{1};TemplateId_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.TemplateId); }
		}

		public override string CommandName
		{
			get { return "CmsTemplateSelectOneCommand"; }
		}
	}
}
