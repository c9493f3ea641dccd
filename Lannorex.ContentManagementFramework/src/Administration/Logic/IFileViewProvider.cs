using Lannorex.ContentManagementFramework.Administration.Models;

namespace Lannorex.ContentManagementFramework.Administration.Logic
{
	/// <summary>
	/// Gives the file tree an admin section shows for entities of type T.
	/// </summary>
	/// <typeparam name="T">Entity type the files belong to.</typeparam>
	public interface IFileViewProvider<T>
	{
		CmsAdminFileItem GetRoot(int? id);
	}
}
