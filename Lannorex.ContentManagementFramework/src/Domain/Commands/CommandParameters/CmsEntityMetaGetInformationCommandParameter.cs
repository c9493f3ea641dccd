using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the meta information of an entity type, and the meta values of the entity with EntityId when it is set.
	/// </summary>
	public class CmsEntityMetaGetInformationCommandParameter : IEntityCommandParameter
	{
		/// <summary>
		/// Null for an entity not yet stored: only the meta fields of the type are read.
		/// </summary>
		public int? EntityId { get; set; }

		public string EntityTypeKey { get; set; }
	}
}
