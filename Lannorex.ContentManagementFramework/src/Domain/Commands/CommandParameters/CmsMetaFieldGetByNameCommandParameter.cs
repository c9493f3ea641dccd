using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Selects the meta field of an entity type by its name and type.
	/// </summary>
	public class CmsMetaFieldGetByNameCommandParameter : IEntityCommandParameter
	{
		public string MetaFieldName { get; set; }

		/// <summary>
		/// Type name as TypeInterpreter.GetTypeName gives it.
		/// </summary>
		public string MetaFieldType { get; set; }

		/// <summary>
		/// Type parameter of the entity type.
		/// </summary>
		public string EntityType { get; set; }
	}
}
