/*
 * Administers CMS templates through MVC actions: a full listing, a Telerik grid data action, add
 * and edit forms, a details partial, a region preview and a guarded delete. The Add and Edit POST
 * actions rebuild the template's regions from its type and URL, save inside a transaction spanning
 * templates and regions, then redirect to Index. Invalid or missing input redisplays the form
 * instead. The template and page services are created once per controller instance and shared by
 * every action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.Etc;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.DomainFramework.BusinessService;
using Telerik.Web.Mvc;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{ 
    [ComVisible(false)]
    public class CmsTemplateController : CmsAdminController<CmsTemplate>
    {
        private readonly IEntityBusinessService<CmsTemplate, Int32> _templateService;
        private readonly CmsPageService _pageService;

        public CmsTemplateController()
        {    
            _templateService = new BusinessServiceFacade<CmsTemplate, Int32>();
            _pageService = new CmsPageService();
        }

        [ComVisible(false)]
        public ActionResult Index(int? pageSize)
        {           
            // A null pageSize falls back to the base class's DefaultPageSize, so no query value
            // gives the default and ?pageSize=20 gives 20.
            int localPageSize = pageSize ?? DefaultPageSize; 
          
            IEnumerable<CmsTemplate> templates = _templateService.FindAll();

            ViewBag.PageSize = localPageSize;            
            // Count() enumerates the whole sequence, and the view receives every template unpaged
            // along with the page size.
            ViewBag.Total = templates.Count();

            return View(templates);
        }

        #region Grid

        /// <summary>
        /// Telerik's GridAction turns the returned GridModel into the grid's ajax-binding response
        /// instead of rendering a view.
        /// </summary>
        [GridAction]
        [ComVisible(false)]
        public ActionResult _Index(int? pageSize)
        {
            IEnumerable<CmsTemplate> templates = _templateService.FindAll();
            
            var model = new GridModel<CmsTemplate>
                            {
                                Data = templates,                                
                            };

            return View(model);
        }

        #endregion Grid

        #region Add/Edit

        [ComVisible(false)]
        public ActionResult Add()
        {
            // An empty CmsTemplate lets the add form render with default values.
            return View(new CmsAdminTemplateModel(new CmsTemplate()));                        
        }

        [HttpPost]
        [ComVisible(false)]
        public ActionResult Add(CmsAdminTemplateModel model)
        {
            ActionResult result = null;
            // When binding yields null or validation fails, result stays null and the form is
            // shown again.
            if (model != null)
            {
                if (ModelState.IsValid)
                {
                    // Posted regions are replaced by ones resolved from the template type and URL,
                    // and this must happen before Add so they are stored with the template.
                    model.TemplateRegions = CmsTemplateRegionResolver.ResolveRegionsFromTemplate(model.TemplateType, model.TemplateUrl);
                    
                    // Если нет ошибок валидации - сохраняем
                    using (var trans = new BusinessServiceTransaction<CmsTemplate>().With<CmsTemplateRegion>())
                    {
                        _templateService.Add(model);
                        trans.Commit();
                    }
                    

                    // Redirecting after a successful post keeps a browser refresh from
                    // resubmitting the form.
                    result = RedirectToAction("Index");
                }

            }

            return result ?? (ActionResult)View(model);
        }

        [ComVisible(false)]
        public ActionResult Edit(Int32 id)
        {
            CmsTemplate entity = null;
            // An id of zero or less, or one not found, yields a blank template, so the edit form
            // shows empty fields.
            if (id > 0)
            {
                entity = _templateService.FindOne(id);
            }
            return View(new CmsAdminTemplateModel(entity ?? new CmsTemplate()));                        
        }

        [HttpPost]
        [ComVisible(false)]
        public ActionResult Edit(CmsAdminTemplateModel model)
        {
            ActionResult result = null;
            if (model != null)
            {
                if (ModelState.IsValid)
                {
                    model.TemplateRegions = CmsTemplateRegionResolver.ResolveRegionsFromTemplate(model.TemplateType, model.TemplateUrl);
                    
                    // Если нет ошибок валидации - сохраняем
                    using (var trans = new BusinessServiceTransaction<CmsTemplate>().With<CmsTemplateRegion>())
                    {
                        // This uses Save rather than Add, with the same region rebuild and
                        // transaction as the add path.
                        _templateService.Save(model);
                        trans.Commit();
                    }

                    result = RedirectToAction("Index");
                }

            }

            return result ?? (ActionResult)View(model);
        }

        [ComVisible(false)]
        public ActionResult TemplateDetails(Int32 id)
        {
            ActionResult result = null;
            if (id > 0)          
            {
                CmsTemplate item = _templateService.FindOne(id);
                if (item != null)
                {
                    result = PartialView(item);
                }              
            }
            // An invalid or unknown id renders the partial with an empty template rather than
            // failing.
            return result ?? PartialView(new CmsTemplate());
            
        }

        #endregion Add/Edit

        #region Show

        [ComVisible(false)]
        public ActionResult ShowRegions(Int32 id)
        {
            ActionResult result = null;
            if (id > 0)
            {
                CmsTemplate model = _templateService.FindOne(id);
                if (model != null)
                {
                    // The preview result gets a fresh TempDataDictionary carrying the template
                    // under "ContextTemplateForPreview", while ViewData is shared with this
                    // controller.
                    var tempData = new TempDataDictionary();
                    tempData.Add("ContextTemplateForPreview", model);

                    // The template URL serves as the master, and the view name is built from the
                    // template name, so "Main" becomes "Main preview".
                    result = new CmsViewResult
                                 {
                                     IsForPreview = true,
                                     TemplateType = model.TemplateType,
                                     ViewName = String.Format("{0} preview", model.TemplateName),
                                     MasterName = model.TemplateUrl,
                                     ViewData = ViewData,
                                     TempData = tempData,
                                 };
                }
            }
            // An invalid or unknown id returns an EmptyResult, so nothing is rendered.
            return result ?? new EmptyResult();
        }
        #endregion Show

        /// <summary>
        /// Remove action
        /// </summary>
        /// <returns>true if deleted successfully</returns>
        protected override Boolean _Delete(Int32 id)
        {
            //проверка на то. что шаблон не используется ни в одном документе
            IEnumerable<CmsPage> pages = _pageService.FindAllByTemplateId(id);

            // Any page that references the template blocks deletion with an exception, so the
            // method returns true only once Remove has run.
            if(pages.Any())
            {
                throw new Exception("This template cannot be deleted because there are pages (or old page revisions) using it");
            }

            _templateService.Remove(id);
           
            return true;
        }

    }
}
