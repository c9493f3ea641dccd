using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.SystemFacade.Common
{
    /// <summary>
    /// Статический класс для загрузки dll расширений CMS.
    /// </summary>
    [ComVisible(false)]
    public static class CmsExtensionManager
    {
        private static string FilePatterns
        {
            // Semicolon-separated file masks, such as "Shop*.dll;Blog*.dll". A missing setting
            // becomes an empty string.
            get { return ConfigurationManager.AppSettings["CMS::ExtensionsPattern"] ?? ""; }
        }

        /// <summary>
        /// Загружает расширения для сущности.
        /// </summary>
        /// <typeparam name="T">Тип расширяемой сущности.</typeparam>
        /// <param name="entity">Сущность.</param>
        [ComVisible(false)]
        public static void LoadExtensions<T>(T entity)
        {
            var catalogs = new AggregateCatalog();

            // Searches only the application's bin folder and its subfolders.
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "bin\\");
            var files = directory.GetFiles("Lannorex.ContentManagementFramework*.dll", SearchOption.AllDirectories).ToList();
            // Empty masks (no setting, or a trailing ';') are skipped: an empty mask is an invalid path.
            foreach (var filePattern in FilePatterns.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                files.AddRange(directory.GetFiles(filePattern, SearchOption.AllDirectories));
            }

            foreach (var file in files)
            {
                // Loaded assemblies stay in the AppDomain. A file that is not a .NET assembly
                // makes LoadFrom throw.
                catalogs.Catalogs.Add(new AssemblyCatalog(Assembly.LoadFrom(file.FullName)));
            }

            // The container is disposed once parts are composed, and any disposable exports it
            // created are disposed with it.
            using (var container = new CompositionContainer(catalogs))
            {
                container.ComposeParts(entity);
            }
        }
    }
}
