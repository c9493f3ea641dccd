using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Administration.Logic
{
	/// <summary>
	/// Finds the file tree for entities of a type through the IFileViewProvider registered for it.
	/// </summary>
	public static class FileViewFactory
	{
		/// <summary>
		/// The root of the tree, or null when no provider is registered for T.
		/// </summary>
		public static CmsAdminFileItem GetRoot<T>(int? id)
		{
			return DependencyServiceLocator.Current.IsRegistered<IFileViewProvider<T>>()
				? DependencyServiceLocator.Current.GetInstance<IFileViewProvider<T>>().GetRoot(id)
				: null;
		}
	}
}
