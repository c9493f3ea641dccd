using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Saves a page as a new revision; a write, so it has no cache key.
	/// </summary>
	public abstract class CmsPageSaveCommand : BaseEntityParameterCommand<CmsPage, CmsPageSaveCommandParameter>
	{
		public override string CacheKey
		{
			get { return string.Empty; }
		}

		public override string CommandName
		{
			get { return "CmsPageSaveCommand"; }
		}
	}
}
