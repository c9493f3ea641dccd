using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
{
    /// <summary>
    /// Параметр для вычитки компонентов страницы.
    /// </summary>
    public class CmsPageControlsGetByPageIdCommandParameter : IEntityCommandParameter
    {
        /// <summary>
        /// Id страницы
        /// </summary>
        public int PageId { get; set; }

        /// <summary>
        /// В области администрирования
        /// </summary>
        public bool IsInAdministrationArea { get; set; }
    }
}
