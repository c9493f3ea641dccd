/*
 * Gives an implementing type a read-only Name and nothing else.
 */
namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
	public interface INamedRoute
	{
		string Name { get; }
	}
}
