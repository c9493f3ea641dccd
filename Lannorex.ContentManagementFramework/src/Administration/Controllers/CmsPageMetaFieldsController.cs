using System.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Контроллер для редактирования метаполей страниц
    /// </summary>
    public class CmsPageMetaFieldsController : CmsBaseEntityMetaFieldLinkController
    {
        /// <summary>
        /// Значение принимаемого параметра questy-string в <see cref="CmsBaseEntityMetaFieldLinkController.Values()"/>
        /// </summary>
        protected override string TypeParameter
        {
            // The base controller's summary says this value is the accepted query-string
            // parameter, so changing it changes which requests are treated as page metadata.
            get { return "Page"; }
        }
    }
}
