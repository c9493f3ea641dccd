namespace Lannorex.ContentManagementFramework.SystemFacade.Globalization
{
	/// <summary>
	///     Defines a mechanism for locateing mo-file catalog
	/// </summary>
	public interface IMoFilesFinder
	{
		/// <summary>
		///     Acquires a mo-file catalog to search for a mo-file
		/// </summary>
		/// <param name="name">short mo-file name to search for</param>
		/// <returns>catalog path</returns>
		string GetPath(string name);

		/// <summary>
		///     Sets a successor processor of of job
		/// </summary>
		/// <param name="successor">Successor instance.</param>
		void SetSuccessor(IMoFilesFinder successor);
	}
}
