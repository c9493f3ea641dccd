/*
 * Edits the meta fields of the site in the current CMS context. The GET Values shows that site's
 * meta information. The POST Values writes each posted name and value back to the same site,
 * resolving the value type from its type name string, then redirects to the GET action so a
 * browser refresh does not resend the form. If the model is invalid or no list is posted, it shows
 * the site's meta information again.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Domain;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Контроллер для редактирования метаполей сайта
    /// </summary>
    public class CmsSiteMetaFieldsController : CmsBaseEntityMetaFieldLinkController
    {
        /// <summary>
        /// Значение принимаемого параметра questy-string в <see cref="CmsBaseEntityMetaFieldLinkController.Values()"/>
        /// </summary>
        protected override string TypeParameter
        {
            get { return "Site"; }
        }

        [HttpGet]
        public ActionResult Values()
        {
            var entity = CmsContext.ContextSite;
            return View(entity.EntityMetaInformation);
        }

        [HttpPost]
        public ActionResult Values(IList<CmsEntityMetaModel> metas)
        {
            var entity = CmsContext.ContextSite;

            if (this.ModelState.IsValid && metas != null)
            {
                foreach (CmsEntityMetaModel meta in metas)
                {
                    // meta.Type must be a type name that Type.GetType can resolve, such as
                    // "System.Int32", and a name it cannot find yields null.
                    entity.SetMetaValue(meta.Name, meta.Value, System.Type.GetType(meta.Type), true);
                }
                return RedirectToAction("values");
            }

            return View(entity.EntityMetaInformation);
        }
    }
}
