namespace Lannorex.ContentManagementFramework.Domain.Special
{
    /// <summary>
    /// Результат поиска для административной части
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CmsAdminSearchResult
    {
        /// <summary>
        /// Идентификатор узла
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public int Id;
        /// <summary>
        /// Тип узла
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public string TypeParameter;
        /// <summary>
        /// Область поиска
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public string SearchArea;
        /// <summary>
        /// Заголовок
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public string Title;
    }
}
