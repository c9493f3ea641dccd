namespace Lannorex.Web
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Linq;
	using System.Web;
	using System.Web.Caching;
	using System.Web.Hosting;

	/// <summary>
	/// Finds the files of the web root whatever the case of the requested path, as the file system of
	/// the program's first host did: MVC asks for views by the names in the URL ("cmspage/add"), and on
	/// Linux the files are named in another case ("CmsPage/Add.cshtml").
	/// </summary>
	public class CaseInsensitiveVirtualPathProvider : VirtualPathProvider
	{
		/// <summary>
		/// Whether the file exists in any case.
		/// </summary>
		public override bool FileExists(string virtualPath)
		{
			return Previous.FileExists(virtualPath) || Resolve(virtualPath) != null;
		}

		/// <summary>
		/// The file in the case it has on disk.
		/// </summary>
		public override VirtualFile GetFile(string virtualPath)
		{
			return Previous.GetFile(Resolve(virtualPath) ?? virtualPath);
		}

		/// <summary>
		/// The cache dependency of the files in the case they have on disk.
		/// </summary>
		public override CacheDependency GetCacheDependency(string virtualPath, IEnumerable virtualPathDependencies, DateTime utcStart)
		{
			var dependencies = virtualPathDependencies == null ? null : virtualPathDependencies.Cast<string>().Select(p => Resolve(p) ?? p).ToArray();
			return Previous.GetCacheDependency(Resolve(virtualPath) ?? virtualPath, dependencies, utcStart);
		}

		/// <summary>
		/// The virtual path of an existing file whose path equals the given one but for case, or null.
		/// </summary>
		private static string Resolve(string virtualPath)
		{
			var absolute = VirtualPathUtility.ToAbsolute(virtualPath);
			var directory = HostingEnvironment.ApplicationPhysicalPath;
			var resolved = HostingEnvironment.ApplicationVirtualPath.TrimEnd('/');
			foreach (var part in absolute.Substring(resolved.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var name = Directory.Exists(directory)
					? Directory.EnumerateFileSystemEntries(directory).Select(Path.GetFileName).FirstOrDefault(p => string.Equals(p, part, StringComparison.OrdinalIgnoreCase))
					: null;
				if (name == null)
				{
					return null;
				}

				directory = Path.Combine(directory, name);
				resolved += "/" + name;
			}

			return File.Exists(directory) ? resolved : null;
		}
	}
}
