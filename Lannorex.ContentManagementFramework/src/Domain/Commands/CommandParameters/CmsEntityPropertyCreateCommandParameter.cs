using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
	/// <summary>
	/// Creates a meta field and links it to an entity type.
	/// </summary>
	public class CmsEntityPropertyCreateCommandParameter : IEntityCommandParameter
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
