using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects the pages with their types, for resolving the type of a page.
	/// </summary>
	public abstract class CmsPageTypeResolverCommand : BaseEntityParameterCommand<CmsPage, CmsPageTypeResolverCommandParameter>
	{
		public override string CacheKey
		{
			get { return string.Format("SiteGroup_{0};Site_{1};SystemLanguage_{2}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.SystemLanguageId.GetValueOrDefault()); }
		}

		public override string CommandName
		{
			get { return "CmsPageTypeResolverCommand"; }
		}
	}
}
