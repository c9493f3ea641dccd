/*
 * Names the one-folder media select and builds its key from the parameter's scope, folder and mime
 * type.
 */
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Selects one media folder with its contents and sub folders.
	/// </summary>
	public abstract class CmsMediaSelectOneCommand : BaseEntityParameterCommand<CmsMedia, CmsMediaSelectCommandParameter>
	{
		public override string CacheKey
		{
			// Missing group or site ids print as 0, so group 2, no site, folder 5, type "image"
			// gives "SiteGroup_2;Site_0;MediaId_5;MimeType_image".
			get { return string.Format("SiteGroup_{0};Site_{1};MediaId_{2};MimeType_{3}", CommandParameter.SiteGroupId.GetValueOrDefault(), CommandParameter.SiteId.GetValueOrDefault(), CommandParameter.MediaId, CommandParameter.MimeType); }
		}

		public override string CommandName
		{
			get { return "CmsMediaSelectOneCommand"; }
		}
	}
}
