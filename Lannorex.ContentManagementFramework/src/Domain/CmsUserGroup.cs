using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Domain
{
    /// <summary>
    /// A user group belonging to a site. As its own comparer it treats two groups as equal when
    /// their Ids match, whatever their other fields.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsUserGroup : CmsSiteEntityObject, IEqualityComparer<CmsUserGroup>
    {
        /// <summary>
        /// Имя атрибута содержащего цвет группы пользователей.
        /// </summary>
        [ComVisible(false)]
        public const string UserGroupColorMetaFieldName = "UserGroupColor";

        /// <summary>
        /// Цвет которым помечаются запись которые созданны или последний раз изменены пользователем группы по умолчанию.
        /// </summary>
        [ComVisible(false)]
        public const string DefaultUserGroupColor = "#c0d53a";

        /// <summary>
        /// Название группы пользователей.
        /// </summary>
        [ComVisible(false)]
        public virtual String GroupName { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public string GroupNameWithSiteName
        {
            // The site name is appended in brackets only when a site with a non-empty name is set.
            // For example, "Editors" with site "Main" gives "Editors (Main)", and with no site it
            // gives just "Editors".
            [ComVisible(false)]
            get { return GroupName + ((Site != null && !string.IsNullOrEmpty(Site.SiteName)) ? " (" + Site.SiteName + ")" : string.Empty); }
        }

        /// <summary>
        /// Включена ли группа пользователей.
        /// </summary>
        [ComVisible(false)]
        public virtual Boolean IsEnabled { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Является ли группа пользователей системной.
        /// </summary>
        [ComVisible(false)]
        public virtual Boolean IsSystem { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Параметр для поиска репозитория для объекта
        /// </summary>
        [ComVisible(false)]
        public override string TypeParameter
        {
            // The repository lookup key for user groups. Changing it changes which repository
            // handles them.
            [ComVisible(false)]
            get { return "UserGroup"; }
        }
        [ComVisible(false)]
        public bool Equals(CmsUserGroup x, CmsUserGroup y)
        {
            // Compares by Id only. A null x or y throws, because neither argument is checked.
            return x.Id.Equals(y.Id);
        }
        [ComVisible(false)]
        public int GetHashCode(CmsUserGroup obj)
        {
            // Hashes by Id to agree with Equals, so groups with the same Id fall in the same
            // bucket.
            return obj.Id.GetHashCode();
        }
    }
}
