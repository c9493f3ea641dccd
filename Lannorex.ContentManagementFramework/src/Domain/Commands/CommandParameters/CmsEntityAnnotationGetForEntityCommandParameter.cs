using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the annotations of one entity.
	/// </summary>
	public class CmsEntityAnnotationGetForEntityCommandParameter : IEntityCommandParameter
	{
		public int EntityId { get; set; }

		public string EntityTypeParameter { get; set; }
	}
}
