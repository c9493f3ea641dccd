using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Lannorex.ContentManagementFramework.SystemFacade.Common;

namespace Lannorex.ContentManagementFramework.Administration.Models.MetaFields
{
	/// <summary>
	/// The meta values providers exported (MEF) by the CMS extension assemblies, loaded once.
	/// </summary>
	public static class MetaValuesProviderManager
	{
		private static readonly Lazy<IList<IMetaFieldValuesProvider>> _providers =
			new Lazy<IList<IMetaFieldValuesProvider>>(Load);

		public static IEnumerable<IMetaFieldValuesProvider> Providers
		{
			get { return _providers.Value; }
		}

		/// <summary>
		/// The provider with this name, or null.
		/// </summary>
		public static IMetaFieldValuesProvider Provider(string name)
		{
			return string.IsNullOrEmpty(name) ? null : Providers.FirstOrDefault(p => p.Name == name);
		}

		private static IList<IMetaFieldValuesProvider> Load()
		{
			var imports = new ProviderImports();
			CmsExtensionManager.LoadExtensions(imports);
			return (imports.Items ?? Enumerable.Empty<IMetaFieldValuesProvider>()).ToList();
		}

		private class ProviderImports
		{
			[ImportMany(typeof(IMetaFieldValuesProvider))]
			public IEnumerable<IMetaFieldValuesProvider> Items { get; set; }
		}
	}
}
