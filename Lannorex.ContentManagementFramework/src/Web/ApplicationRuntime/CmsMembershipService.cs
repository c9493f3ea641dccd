/*
 * Implements user and group administration over three CMS services created in the constructor.
 * Users are built and stored through the user information service but deleted through the user
 * service, and groups are added, saved, removed and listed through the group service. Password
 * policy comes from three virtual properties, and the history depth is passed along whenever a
 * password is stored or checked. Lookups by login name build a fresh user information service on
 * each call. Email notices go out only when the caller asks, after the change is stored.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.SystemFacade.Utilities;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    /// <summary>
    /// Реализация сервиса администрирования пользователей.
    /// </summary>
    public class CmsMembershipService : IMembershipService
    {
        #region Fields

        /// <summary>
        /// Created once per instance in the constructor and shared by all calls; the lookup methods
        /// below build their own information service instead.
        /// </summary>
        private readonly CmsUserInformationService _userInformationService;
        private readonly CmsUserService _userService;
        private readonly CmsUserGroupService _userGroupService;

        #endregion

        #region Constructors

        ///<summary>
        ///  Initializes a new instance of the <see cref = "CmsMembershipService" /> class.
        ///</summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "Строит ссылку на сервис.")]
        public CmsMembershipService()
        {
            this._userInformationService = new CmsUserInformationService();
            this._userService = new CmsUserService();
            this._userGroupService = new CmsUserGroupService();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Also the length handed to PasswordGenerator when CreateUser has to make a password.
        /// </summary>
        public virtual int MinPasswordLenght
        {
            get { return 7; }
        }

        public virtual string PasswordRegex
        {
            // Lookaheads require at least 7 characters, a digit, a lowercase and an uppercase
            // letter, and a non-word character or underscore; "Abcdef1!" matches, "abcdef1!" does
            // not.
            get { return @"^.*(?=.{7,})(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[\W_]).*$"; }

        }

        /// <summary>
        /// Passed with every StorePassword and Validate call in this class.
        /// </summary>
        public virtual int PasswordHistoryDepth
        {
            get { return 5; }
        }

        #endregion

        #region Implementation of IMembershipService

        /// <summary>
        /// Создает пользователя.
        /// </summary>
        /// <param name="loginName">Логин.</param>
        /// <param name="userEmail">Email.</param>
        /// <param name="userName">Имя.</param>
        /// <param name="isSystem">Признак системного пользователя.</param>
        /// <param name="category">Сайт пользователя.</param>
        /// <param name="lastname">Фамилия.</param>
        /// <param name="password">Пароль.</param>
        /// <param name="isSendEmail">Признак отсылки сообщения пользователю.</param>
        /// <param name="locale">Язык пользователя.</param>
        /// <returns></returns>
        public virtual CmsUser CreateUser(string loginName, string userEmail, string userName, bool isSystem,
                                          SiteAwareCategory category, string lastname, string password, bool isSendEmail, string locale)
        {
            // Only login, email and first name go through Guard; last name, password, category and
            // locale are taken as given.
            Guard.ArgumentNotEmpty(loginName, "loginName");
            Guard.ArgumentNotEmpty(userEmail, "userEmail");
            Guard.ArgumentNotEmpty(userName, "userName");

            // IsInitial is true exactly when no password was supplied, the same case in which one
            // is generated below.
            var userInformation = new CmsUserInformation
                                      {
                                          LoggedInUser = new CmsUser()
                                              {
                                                  LoginName = loginName,
                                                  UserEmail = userEmail,
                                                  Firstname = userName,
                                                  Lastname = lastname,
                                                  IsSystem = isSystem,
                                                  SiteCategory = category,
                                                  Locale = locale
                                              },
                                          IsInitial = string.IsNullOrEmpty(password)
                                      };

            //если пароль не задан  - генеретим его, иначе - сохраняем
            if (string.IsNullOrEmpty(password))
            {
                var passwordGenerated = PasswordGenerator.Generate(this.MinPasswordLenght);
                userInformation.LoggedInUser.StorePassword(passwordGenerated, this.PasswordHistoryDepth);
            }
            else
                userInformation.LoggedInUser.StorePassword(password, this.PasswordHistoryDepth);

            // The user is stored before the email is sent, so a failing send leaves the user
            // already created.
            this._userInformationService.CreateUser(userInformation);
            
            if (isSendEmail)
                EmailService.Send(new CmsNewUserCreatedEmail(userInformation.LoggedInUser));

            return userInformation.LoggedInUser;
        }

        /// <summary>
        /// Обновляет пользователя, без изменения пароля и с передачей управления уведомления пользователя.
        /// </summary>
        /// <param name="user">Пользователь для обновления.</param>
        public void UpdateUser(CmsUser user, bool isSendEmail)
        {
            // A null password skips StorePassword in the three-argument overload, so the stored
            // password stays as it is.
            this.UpdateUser(user, null, isSendEmail);
        }

        /// <summary>
        /// Обновляет пользователя с передачей управления уведомления пользователя.
        /// </summary>
        /// <param name="user">Пользователь для обновления.</param>
        /// <param name="newPassword">Пароль.</param>
        /// <param name="isSendEmail">Признак отсылки письма.</param>
        public void UpdateUser(CmsUser user, string newPassword, bool isSendEmail)
        {
            // Only a non-empty new password is stored; the user is then saved through the
            // information service and optionally notified.
            Guard.ArgumentNotNull(user, "user");

            if (!string.IsNullOrEmpty(newPassword))
                user.StorePassword(newPassword, this.PasswordHistoryDepth);

            this._userInformationService.UpdateUser(user);

            if (isSendEmail)
                EmailService.Send(new CmsUserUpdatedEmail(user));
        }

        /// <summary>
        /// Удаляет пользователя.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        public void DeleteUser(CmsUser user)
        {
            Guard.ArgumentNotNull(user, "user");
            this._userService.Remove(user);
        }

        public virtual bool ValidateUser(string loginName, string password)
        {
            Guard.ArgumentNotEmpty(loginName, "loginName");
            Guard.ArgumentNotEmpty(password, "password");

            // Stays false when no record has this login or the record carries no user; otherwise
            // CmsUser.Validate decides, given the history depth.
            var isValid = false;
            
            var userInformation = new CmsUserInformationService().GetUserInformationByLoginName(loginName);
            if (userInformation != null && userInformation.LoggedInUser != null)
            {
                isValid = userInformation.LoggedInUser.Validate(password, this.PasswordHistoryDepth);
            }
            
            return isValid;
        }

        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        public void ResetUserPassword()
        {
            throw new System.NotSupportedException();
        }

        public CmsUserGroup CreateUserGroup(string groupName, bool isSystem, SiteAwareCategory category)
        {
            Guard.ArgumentNotEmpty(groupName, "groupName");

            // New groups start enabled; the same instance passed to Add is returned.
            var userGroup = new CmsUserGroup
                                {
                                    GroupName = groupName,
                                    IsSystem = isSystem,
                                    IsEnabled = true,
                                    SiteCategory = category
                                };
            this._userGroupService.Add(userGroup);
            return userGroup;
        }

        public void UpdateUserGroup(CmsUserGroup userGroup)
        {
            Guard.ArgumentNotNull(userGroup, "userGroup");
            this._userGroupService.Save(userGroup);
        }

        public void DeleteUserGroup(CmsUserGroup userGroup)
        {
            Guard.ArgumentNotNull(userGroup, "userGroup");
            this._userGroupService.Remove(userGroup);
        }

        public virtual void AssignToGroups(CmsUser user, IEnumerable<CmsUserGroup> userGroups)
        {
            Guard.ArgumentNotNull(user, "user");
            Guard.ArgumentNotNull(userGroups, "userGroups");
            // Only the user's Id is passed on, together with the groups as given.
            this._userInformationService.AssignToGroups(user.Id, userGroups);
        }

        public virtual void RemoveFromGroups(CmsUser user, IEnumerable<CmsUserGroup> userGroups)
        {
            Guard.ArgumentNotNull(user, "user");
            Guard.ArgumentNotNull(userGroups, "userGroups");
            this._userInformationService.RemoveFromGroups(user.Id, userGroups);
        }

        /// <summary>
        /// userName is looked up as a login name, and group names compare ordinally ignoring case,
        /// so "Editors" matches "editors"; an unknown user or a null group list gives false.
        /// </summary>
        public virtual bool IsUserInGroup(string userName, string userGroupName)
        {
            Guard.ArgumentNotEmpty(userName, "userName");
            Guard.ArgumentNotEmpty(userGroupName, "userGroupName");

            var hasGroup = false;
            var userInformation = new CmsUserInformationService().GetUserInformationByLoginName(userName);
            if (userInformation != null && userInformation.LoggedInUserGroups != null)
            {
                hasGroup = userInformation.LoggedInUserGroups.Any(p => p.GroupName.Equals(userGroupName, System.StringComparison.OrdinalIgnoreCase));
            }
            
            return hasGroup;
        }

        public virtual IEnumerable<CmsUserGroup> GetUserGroups(CmsUser user)
        {
            Guard.ArgumentNotNull(user, "user");
            
            var userInformation = new CmsUserInformationService().GetUserInformationByLoginName(user.LoginName);
            // Returns null, not an empty sequence, when no record has this login.
            return userInformation != null ? userInformation.LoggedInUserGroups : null;
        }

        public virtual IEnumerable<CmsUserGroup> GetAllUserGroups()
        {
            return this._userGroupService.FindAll();
        }

        #endregion
    }
}
