using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the pages that use a template.
	/// </summary>
	public class CmsPageSelectAllByTemplateIdCommandParameter : IEntityCommandParameter
	{
		public int TemplateId { get; set; }
	}
}
