/*
 * Lets developers list, add and delete CmsDomain records through a business-service facade that
 * each controller instance creates for itself. Index renders the full list and puts the page size
 * and record count in ViewBag. _Index returns the same records wrapped in a Telerik GridModel for
 * grid requests. The POST Add validates the model, builds the entity, registers it with the
 * tracking mediator and stores it. Deletion comes through the base class's _Delete hook.
 */
using System.Linq;
using System.Web.Mvc;
using System.ComponentModel.Composition;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Domain;
using Telerik.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Beyond this group, CmsAuthorizeAttribute also requires membership in "Administration
    /// access".
    /// </summary>
    [CmsAuthorize(UserGroups = "Developers")]
    public class CmsDomainController : CmsAdminController
    {
        private IEntityBusinessService<CmsDomain, int> _domainService;

        public CmsDomainController()
        {
            _domainService = new BusinessServiceFacade<CmsDomain, int>();
        }

        public virtual ActionResult Index(int? pageSize)
        {
            // определение размера страницы
            int pSize = pageSize ?? DefaultPageSize;
            // With no pageSize given, DefaultPageSize is used; a request with pageSize=20 passes
            // 20 to the view.
            ViewBag.PageSize = pSize;

            // определение общего количестваы элементов
            var data = this._domainService.FindAll();
            // The count covers every domain, not only those on one page.
            ViewBag.Total = data.Count();

            // получение всех элементов
            return View(data);
        }

        [GridAction]
        public virtual ActionResult _Index(int? pageSize)
        {
            var data = this._domainService.FindAll();
            return View(new GridModel<CmsDomain>{Data = data});
        }

        public ActionResult Add()
        {
            return View(new CmsAdminDomainModel());
        }

        [HttpPost]
        public ActionResult Add(CmsAdminDomainModel model)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            // A null SiteId becomes 0 through GetValueOrDefault.
            CmsDomain domain = new CmsDomain
                                   {
                                       Hostname = model.Hostname,
                                       SiteId = model.SiteId.GetValueOrDefault()
                                   };
            
            // The entity is handed to the tracking mediator before the service stores it.
            TrackingEntityObjectMediator.TrackEntity(domain);
            
            _domainService.Add(domain);

            return RedirectToAction("Index");
        }

        protected override bool _Delete(int id)
        {
            _domainService.Remove(id);
            // This always reports success, so any failure in Remove shows up only as an exception.
            return true;
        }
    }
}
