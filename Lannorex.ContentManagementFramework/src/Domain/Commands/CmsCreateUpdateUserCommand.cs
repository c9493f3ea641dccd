/*
 * Abstract command over user information that takes a create/update parameter. It supplies the
 * command name and a cache key built from the parameter's site scope, Id and login name.
 */
using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Команда доменной модели обновления статуса активности пользователя
    /// </summary>
    [ComVisible(false)]
    public abstract class CmsCreateUpdateUserCommand : BaseEntityParameterCommand<CmsUserInformation, CmsCreateUpdateUserCommandParameter>
    {
        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override string CommandName
        {
            [ComVisible(false)]
            get { return "CmsCreateUpdateUserCommand"; }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            // A missing site or site group becomes 0, and a null LoginName formats as empty text.
            // For example, site 2, no group, Id 10 and login "editor" give
            // "SiteId_2;SiteGroupId_0;UserId_10;LoginName_editor".
            [ComVisible(false)]
            get { return String.Format("SiteId_{0};SiteGroupId_{1};UserId_{2};LoginName_{3}", CommandParameter.SiteId.GetValueOrDefault(0), CommandParameter.SiteGroupId.GetValueOrDefault(0), CommandParameter.Id, CommandParameter.LoginName); }
        }
    }
}
