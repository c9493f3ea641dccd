namespace Lannorex.ContentManagementFramework.SystemFacade.Common
{
	/// <summary>
	/// Inteface of model mapper service.
	/// </summary>
	public interface IModelMapper
	{
		/// <summary>
		/// Map source entity to destination object.
		/// </summary>
		/// <param name="source">Source object.</param>
		/// <param name="destination">Destination object.</param>
		/// <typeparam name="TSource">Source type.</typeparam>
		/// <typeparam name="TDestination">Destination type.</typeparam>
		void Map<TSource, TDestination>(TSource source, TDestination destination);

		/// <summary>
		/// Map source entity to destination object.
		/// </summary>
		/// <param name="source">Source object.</param>
		/// <typeparam name="TSource">Source type.</typeparam>
		/// <typeparam name="TDestination">Destination type.</typeparam>
		/// <returns>Destination object.</returns>
		TDestination Map<TSource, TDestination>(TSource source);
	}
}
