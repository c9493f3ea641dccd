namespace Lannorex.ContentManagementFramework.SystemFacade.Common
{
	/// <summary>
	/// Defines common behaivour of storage service.
	/// </summary>
	/// <typeparam name="T">Type of data.</typeparam>
	public interface IStorage<T>
	{
		/// <summary>
		/// Gets the storage key.
		/// </summary>
		/// <value>
		/// The storage key.
		/// </value>
		string StorageKey { get; }

		/// <summary>
		/// Reads the value stored under the given key.
		/// </summary>
		T GetProperty(string key);
		/// <summary>
		/// Reads the value stored under StorageKey.
		/// </summary>
		T GetProperty();
		/// <summary>
		/// Writes under the given key; the keyless overloads use StorageKey instead.
		/// </summary>
		void SetProperty(string key, T value);
		void SetProperty(T value);

		/// <summary>
		/// Removes the value under StorageKey; the overload below removes a named key.
		/// </summary>
		void Remove();
		void Remove(string key);
	}
}
