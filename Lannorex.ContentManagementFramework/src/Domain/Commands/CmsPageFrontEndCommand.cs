/*
 * Names the front-end page lookup and builds its key from the site scope, the language and the
 * requested URL.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects the page shown at a URL of the site.
	/// </summary>
	public abstract class CmsPageFrontEndCommand : BaseEntityParameterCommand<CmsPage, CmsPageFrontEndCommandParameter>
	{
		public override string CacheKey
		{
			// Null ids print as 0, so site 3 with no group or language and URL "/about" gives
			// "SiteGroup_0;Site_3;SystemLanguage_0;PageUrl_/about".
			get { return string.Format("SiteGroup_{0};Site_{1};SystemLanguage_{2};PageUrl_{3}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.SystemLanguageId.GetValueOrDefault(), CommandParameter.PageUrl); }
		}

		public override string CommandName
		{
			get { return "CmsPageFrontEndCommand"; }
		}
	}
}
