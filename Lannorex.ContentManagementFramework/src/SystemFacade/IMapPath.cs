/*
 * Puts path mapping behind an interface with one string-to-string method, so callers can
 * substitute it.
 */
namespace Lannorex.ContentManagementFramework.SystemFacade
{
	public interface IMapPath
	{
		string MapPath(string path);
	}
}
