using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
	/// <summary>
	/// Updates a page control; a write, so it has no cache key.
	/// </summary>
	public abstract class CmsUpdatePageControlCommand : BaseEntityParameterCommand<CmsPageControl, CmsUpdatePageControlCommandParameter>
	{
		public override string CacheKey
		{
			get { return string.Empty; }
		}

		public override string CommandName
		{
			get { return "CmsUpdatePageControlCommand"; }
		}
	}
}
