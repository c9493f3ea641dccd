/*
 * Lets an entity expose its integer Id and whether it is in the administration area.
 */
namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	public interface IManagedEntityObject
	{
		int Id { get; set; }
		bool IsInAdministrationArea { get; set; }
	}
}
