using Lannorex.ContentManagementFramework.BizFacade.Managers;
namespace Lannorex.ContentManagementFramework.BizFacade
{
    /// <summary>
    ///  <para>
    ///     Статирческий класс, для хранения контекст-зависимых данных, используемых при импорте из XML CMS-пакета
    /// </para>
    /// </summary>
    internal static class CmsImportContext
    {
        #region Текущие значения, передаваемые между вызовами BizFacade.Managers.ImportManager

        /// <summary>
        /// Таблица связей Ид контента из импортируемого CMS-пакета и Ид контента в текущей БД
        /// </summary>
        public static ImportMap<Domain.CmsContent> ContentsMap;

        /// <summary>
        /// Таблица связей Ид страниц из импортируемого CMS-пакета и Ид страниц в текущей БД
        /// </summary>
        public static ImportMap<Domain.CmsPage> PagesMap;

        /// <summary>
        /// Таблица связей Ид шаблона из импортируемого CMS-пакета и Ид шаблонов в текущей БД
        /// </summary>
        public static ImportMap<Domain.CmsPageControl> PageControlsMap;

        /// <summary>
        /// Таблица связей Ид типа контента из импортируемого CMS-пакета и Ид типов контента в текущей БД
        /// </summary>
        public static ImportMap<Domain.CmsContentType> ContentTypesMap;

        /// <summary>
        /// Таблица связей Ид шаблона страницы из импортируемого CMS-пакета и Ид шаблонов страниц в текущей БД
        /// </summary>
        public static ImportMap<Domain.CmsTemplate> TemplatesMap;

        #endregion
    }
}
