using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    /// <summary>
    /// Перемещение компонента страницы
    /// </summary>
    public class CmsPageControlMoveCommandParameter : IEntityCommandParameter
    {
        /// <summary>
        /// Id компонента страницы
        /// </summary>
        public int PageControlId { get; set; }

        /// <summary>
        /// Передвинуть Вверх
        /// </summary>
        public bool IsMoveUp { get; set; }
    }
}
