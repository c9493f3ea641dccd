using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    /// <summary>
    /// Перемещение страницы
    /// </summary>
    public class CmsPageMoveCommandParameter : IEntityCommandParameter
    {
        /// <summary>
        /// Id страницы
        /// </summary>
        public int PageId { get; set; }

        /// <summary>
        /// Id новой страницы родителя
        /// </summary>
        public int MoveToPageId { get; set; }
    }
}
