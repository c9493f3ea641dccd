namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Lannorex.DomainFramework.Domain;

    /// <summary>
    /// Параметр для команды <see cref="Lannorex.ContentManagementFramework.Domain.Commands.CmsAdminCommands.CmsAssignToGroupsCommand"/>
    /// </summary>
    [ComVisible(false)]
    public class CmsUserAssignToGroupsCommandParameter : IEntityCommandParameter
    {
        /// <summary>
        /// Пользователь для привязки
        /// </summary>
        [ComVisible(false)]
        public int UserId { get; set; }

        /// <summary>
        /// IDs групп для привязки
        /// </summary>
        [ComVisible(false)]
        public IEnumerable<int> UserGroupIds { get; set; }

        /// <summary>
        /// Признак удаления
        /// </summary>
        [ComVisible(false)]
        public bool IsForRemove { get; set; }
    }
}
