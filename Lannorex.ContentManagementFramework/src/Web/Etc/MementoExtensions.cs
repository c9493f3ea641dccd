using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Web.Etc
{
	/// <summary>
	/// Keeps a snapshot of an object between requests in the transit storage (the session by
	/// default, see StorageFacade) and gives it back.
	/// </summary>
	[ComVisible(false)]
	public static class MementoExtensions
	{
		/// <summary>
		/// Stores the object under the key; without a key, under its type.
		/// </summary>
		public static void SaveMemento<T>(this T obj, string key = null)
		{
			var storage = new StorageFacade<T>();
			if (key == null)
			{
				storage.SetProperty(obj);
			}
			else
			{
				storage.SetProperty(key, obj);
			}
		}

		/// <summary>
		/// The object stored under the key (or under the type), or the default when none is. The
		/// object it is called on only names the type.
		/// </summary>
		public static T RestoreMemento<T>(this T obj, string key = null)
		{
			var storage = new StorageFacade<T>();
			return key == null ? storage.GetProperty() : storage.GetProperty(key);
		}
	}
}
