using System.Text;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Контроллер системных почтовых сообщений
    /// </summary>
    public class CmsSystemEmailController : Controller
    {
        /// <summary>
        /// Возвращает тело письма, сообщающего о регистрации нового пользователяв CMS
        /// </summary>
        /// <param name="user">Созданный пользователь</param>
        public ActionResult CreateNewCmsUser(CmsUser user)
        {
            // A null user is rejected here, before any view is rendered.
            Guard.ArgumentNotNull(user, "user");

            // The partial view is rendered with the user as its model and returned as UTF-8 HTML,
            // the message body.
            return Content(this.RenderPartialViewToString(user), "text/html", Encoding.UTF8);
        }
    }
}
