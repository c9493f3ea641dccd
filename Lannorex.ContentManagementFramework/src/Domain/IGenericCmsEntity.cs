using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// Entity whose fields are held by name rather than as typed properties.
	/// </summary>
	public interface IGenericCmsEntity : IEntityObject<int>
	{
		/// <summary>
		/// Adds a named field value.
		/// </summary>
		void Add(string key, object value);
	}
}
