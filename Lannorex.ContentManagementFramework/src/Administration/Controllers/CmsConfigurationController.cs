/*
 * An administration controller for the current site's CMS configuration. It creates its own
 * configuration item service. Index lists the configuration items for ContextSite, with an empty
 * list when the service returns null. Properties passes the site's metas straight to the view.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.BizFacade.AdministrationServices;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// контроллер конфигурации CMS
    /// </summary>
    public class CmsConfigurationController : CmsAdminController
    {
        public CmsConfigurationController()
        {
            _configurationService = new CmsConfigurationItemService();
        }

        #region Public Action Methods

        ///<summary>
        /// overview части сайтов
        ///</summary>
        public ActionResult Index()
        {
            var items = _configurationService.GetConfigurationItemsForSite(ContextSite);

            return View(items
                ?? new List<CmsConfigurationItem>()
                );
        }

        ///<summary>
        /// свойства
        ///</summary>
        public ActionResult Properties()
        {
            // Unlike Index, there is no null fallback here, so the view receives whatever
            // ContextSite.Metas holds.
            var metas = ContextSite.Metas;

            return View(metas);//страница редактировани€ меты
        }

        #endregion

        #region Private Fields

        private CmsConfigurationItemService _configurationService;
        #endregion
    }
}
