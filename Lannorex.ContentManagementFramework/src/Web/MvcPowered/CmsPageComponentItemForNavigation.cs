using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Models;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
    /// <summary>
    /// Компонент страницы для навигации
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsPageComponentItemForNavigation : CmsPageComponentItem
    {
        /// <summary>
        /// Родительская навигация(обертка для них)
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public CmsPageNavigation        ParentControl { [System.Runtime.InteropServices.ComVisible(false)]get; [System.Runtime.InteropServices.ComVisible(false)]set; }
        /// <summary>
        /// Не сбрасывать в false
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public bool                     CancelResetCurrentState { [System.Runtime.InteropServices.ComVisible(false)]get; [System.Runtime.InteropServices.ComVisible(false)]set; }

        /// <summary>
        /// Компонент страницы
        /// </summary>
        public CmsPageComponentItemForNavigation() { }
        /// <summary>
        /// Компонент страницы
        /// </summary>
        /// <param name="page">Базовый компонент(страница)</param>
        public CmsPageComponentItemForNavigation(CmsPage page)
            : base(page)
        {
        }

        /// <summary>
        /// Копирует все поля из копии в текущий компонент страницы
        /// </summary>
        /// <param name="adaptie">Базовый компонент(страница)</param>
        public CmsPageComponentItemForNavigation(CmsPageComponentItem adaptie)
        {
            // Copies field by field; ChildPages is assigned by reference, so both items share that
            // collection.
            Guard.ArgumentNotNull(adaptie, "adaptie");
            PageId = adaptie.PageId;
            Title = adaptie.Title;
            Url = adaptie.Url;
            IsLatest = adaptie.IsLatest;
            IsCurrent = adaptie.IsCurrent;
            IsVisible = adaptie.IsVisible;
            Level = adaptie.Level;
            // ParentControl and CancelResetCurrentState are not copied and keep their default
            // values.
            ChildPages = adaptie.ChildPages;
            PublicPageId = adaptie.PublicPageId;
            PageBehaviourType = adaptie.PageBehaviourType;
            IsOpenInNewWindow = adaptie.IsOpenInNewWindow;
        }
    }
}
