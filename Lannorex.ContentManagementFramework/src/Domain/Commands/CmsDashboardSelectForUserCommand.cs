using System;
using System.Runtime.InteropServices;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands
{
    /// <summary>
    /// Команда доменной модели выборки Дашборды для пользователя
    /// </summary>
    [ComVisible(false)]
    public abstract class CmsDashboardSelectForUserCommand : BaseEntityParameterCommand<CmsDashboard, CmsDashboardSelectForUserCommandParameter>
    {
        /// <summary>
        /// Публичный уникальный ключ/имя сущности внутри домена.
        /// </summary>
        [ComVisible(false)]
        public override String CommandName
        {
            // The command's name within the domain must stay unique.
            [ComVisible(false)]
            get { return "CmsDashboardSelectForUserCommand"; }
        }

        /// <summary>
        /// Ключ для кеширования параметров
        /// </summary>
        [ComVisible(false)]
        public override string CacheKey
        {
            // The ids are formatted directly, with no null-to-0 substitution, unlike the other
            // commands. A null value gives an empty segment.
            [ComVisible(false)]
            get { return String.Format("SiteGroup_{0};Site_{1};UserId_{2}", CommandParameter.SiteGroupId, CommandParameter.SiteId, CommandParameter.UserId); }
        }
    }
}
