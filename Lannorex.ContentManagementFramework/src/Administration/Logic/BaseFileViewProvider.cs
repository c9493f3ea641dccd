/*
 * Builds a tree of CmsAdminFileItem nodes from a physical folder. GetRoot wraps the folder in a
 * root node named CmsFileItemName, or returns null when the folder is missing. GetNested recurses
 * into subfolders, skipping names in IgnorePath, and lists each folder's files with a lowercased
 * extension that has no dot. Every node carries the slash-separated path of its parent. Subclasses
 * set PhisicalPath and may override the name, the ignore list and the recursion.
 */
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.DomainFramework.Common;
using System.IO;
using System.Linq;

namespace Lannorex.ContentManagementFramework.Administration.Logic
{
    /// <summary>
    /// Реализация IFileViewProvider по умолчанию
    /// </summary>
    public abstract class BaseFileViewProvider<T> : IFileViewProvider<T>
    {
        /// <summary>
        /// Физический путь
        /// </summary>
        public virtual string PhisicalPath { get; protected set; }

        /// <summary>
        /// Имя файл
        /// </summary>
        public virtual string CmsFileItemName
        {
            get
            {
                // This is both the root node's name and the first segment of every path under it.
                return "Not defined";
            }
        }

        /// <summary>
        /// Папки, которые надо пропустить
        /// </summary>
        public virtual string[] IgnorePath
        {
            get
            {
                // A folder with one of these exact names is skipped at any depth; files are not
                // checked against this list.
                return new string[] { ".svn" };
            }
        }

        /// <summary>
        /// Получаем коревой путь
        /// </summary>
        /// <returns><see cref="CmsAdminFileItem"/></returns>
        public CmsAdminFileItem GetRoot(int? id)
        {
            CmsAdminFileItem item = null;
            // Callers must handle null when the folder does not exist.
            if (Directory.Exists(PhisicalPath))
            {
                // The root's children get the path "/" plus the name, for example "/Templates",
                // while the root itself has an empty RootDirectory and no Id.
                item = new CmsAdminFileItem
                {
                    Name = CmsFileItemName,
                    IsFile = false,
                    RootDirectory = string.Empty,
                    NestedFileItems = GetNested(new DirectoryInfo(PhisicalPath), string.Format("{0}/{1}", string.Empty,CmsFileItemName)).ToArray()
                };
            }
            return item;
        }

        /// <summary>
        /// Рекурсивный метод для получения добавления директорий с файлами
        /// </summary>
        /// <param name="directoryInfo">Папка{<see cref="DirectoryInfo"/>}</param>
        /// <param name="rootDirectory">Родительская директория</param>
        /// <returns><see cref="CmsAdminFileItem"/></returns>
        protected virtual IList<CmsAdminFileItem> GetNested(DirectoryInfo directoryInfo, string rootDirectory)
        {
            Guard.ArgumentNotNull(directoryInfo, "directoryInfo");
            List<CmsAdminFileItem> result = new List<CmsAdminFileItem>();
            // A folder "css" under "/Templates" gets RootDirectory "/Templates", and its own
            // contents get "/Templates/css".
            result.AddRange(directoryInfo.GetDirectories().Where(p=>!IgnorePath.Contains(p.Name)).Select(
                p => new CmsAdminFileItem
                         {
                             Id = p.Name,
                             Name = p.Name,
                             RootDirectory = rootDirectory,
                             IsFile = false,
                             NestedFileItems = GetNested(p, string.Format("{0}/{1}", rootDirectory, p.Name)).ToArray()
                         }).ToArray());

            // A file "Site.CSS" gets Ext "css", and a file without an extension gets an empty Ext.
            result.AddRange(directoryInfo.GetFiles().Select(
                p => new CmsAdminFileItem
                         {
                             Id = p.Name,
                             RootDirectory = rootDirectory,
                             Ext = p.Extension.ToLower().TrimStart(new []{'.'}),
                             Name = p.Name,
                             IsFile = true
                         }).ToArray());

            // !IsFile is false for files, so files sort before folders. Because OrderBy is stable,
            // each group keeps the order returned by GetFiles and GetDirectories.
            return result.OrderBy(p => !p.IsFile).ToList();
        }
    }
}
