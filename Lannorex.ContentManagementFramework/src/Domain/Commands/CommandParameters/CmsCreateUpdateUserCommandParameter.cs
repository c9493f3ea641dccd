/*
 * Carries the data for creating or updating a user account: login, email, a stored password hash
 * and salt, names, locale and status flags, along with creation and last-update tracking and
 * optional site or site-group scoping. IsNew decides between create and update from Id alone. The
 * site category is computed on read through the same GetCategory extension that the other command
 * parameters use.
 */
using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    [ComVisible(false)]
    public class CmsCreateUpdateUserCommandParameter : IEntityCommandParameter, ISiteAwareEntityObject, ITrackingEntityObject
    {
        /// <summary>
        /// Workaround вычисляемого свойства через полиморфизм.
        /// См. SiteAwareEntityObjectExt.GetCategory.
        /// </summary>
        [ComVisible(false)]
        public SiteAwareCategory SiteCategory
        {
            [ComVisible(false)]
            get
            {
                // Computed anew on every read, with no setter, so it reflects the object as it is
                // at the moment of the call.
                return this.GetCategory();
            }
        }

        /// <summary>
        /// Возвращяет true, если объект был создан, но не записан в базу.
        /// </summary>
        [ComVisible(false)]
        public bool IsNew
        {
            // Only an Id of exactly 0 counts as new: Id = 0 gives true, while Id = 15 or any other
            // non-zero value gives false. A caller creating a user must therefore leave Id at its
            // default.
            [ComVisible(false)]
            get { return this.Id == 0; }
        }

        /// <summary>
        /// Идентификатор записи созданной пользователя.
        /// </summary>
        [ComVisible(false)]
        public int CreatedBy { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Дата создания записи.
        /// </summary>
        [ComVisible(false)]
        public DateTime DateCreated { [ComVisible(false)] get; [ComVisible(false)] set; }


        /// <summary>
        /// Идентификатор записи, которая обновляла данные последней.
        /// </summary>
        [ComVisible(false)]
        public int? LastUpdatedBy { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Дата последнего обновления данных.
        /// </summary>
        [ComVisible(false)]
        public DateTime? DateLastUpdated { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public string LoginName { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public string UserEmail { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Takes an already computed hash and its salt as strings. Nothing in this class hashes or
        /// checks a password, so the caller must produce both values together.
        /// </summary>
        [ComVisible(false)]
        public string PasswordHash { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public string PasswordSalt { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public bool IsSystem { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public bool IsEnabled { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public string Lastname { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public string Firstname { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public bool IsInitial { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public string Locale { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public int Id { [ComVisible(false)] get; [ComVisible(false)] set; }

        /// <summary>
        /// Both scoping identifiers are nullable, so a user may carry neither, one or both of them.
        /// </summary>
        [ComVisible(false)]
        public int? SiteGroupId { [ComVisible(false)] get; [ComVisible(false)] set; }

        [ComVisible(false)]
        public int? SiteId { [ComVisible(false)] get; [ComVisible(false)] set; }
    }
}
