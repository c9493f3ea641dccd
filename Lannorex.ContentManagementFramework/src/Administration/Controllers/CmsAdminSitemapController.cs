/*
 * Administers the admin sitemap through SiteAdminMapService: it shows the sitemap as a tree and
 * lets nodes be viewed, added, saved or removed. The write actions accept only POST and all answer
 * the same way. They return JSON 1 on success and the partial view with the model when validation
 * fails. A service exception gives status 500 with its message as HTML, and an unbound model gives
 * an empty partial view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Domain;
using NGettext;


namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    public class CmsAdminSitemapController : CmsAdminController
    {
        public ActionResult Index()
        {
            var sitemap = SiteAdminMapService.FindAll();
            CmsAdminEntityTreeNode<CmsSiteAdminMap> root = null;
            if (sitemap != null)
            {
                // The root is the first node without a parent; if several nodes have no parent,
                // only the first one and its subtree are shown.
                var start = sitemap.FirstOrDefault(p => !p.ParentNodeId.HasValue);
                if (start!=null)
                {
                    root = GetTreeNode(start, sitemap);
                }
            }

            List<CmsAdminEntityTreeNode<CmsSiteAdminMap>> models = new List<CmsAdminEntityTreeNode<CmsSiteAdminMap>>();

            // The view always gets exactly one root, which is an empty node when the sitemap is
            // null or has no parentless node.
            models.Add(root ?? new CmsAdminEntityTreeNode<CmsSiteAdminMap>());
            return View(models);

        }

        public ActionResult SiteMapDetails(int id)
        {
            ActionResult result = null;
            try
            {
                var item = SiteAdminMapService.FindOne(id);
                result = PartialView(item);
            }
            catch (Exception ex)
            {  
                // Status 500 lets the caller tell a failed lookup from a rendered detail view,
                // since both response bodies are HTML.
                ControllerContext.HttpContext.Response.StatusCode = 500;
                result = Content(ex.Message, "text/html", Encoding.UTF8);
            }
            return result;
        }

        [HttpPost]
        public ActionResult Add(CmsSiteAdminMap model)
        {
            ActionResult result = null;
            if (model != null)
            {
                if (ModelState.IsValid)
                {
                    try
                    {
                        // Nodes added here are always stored as custom and not special, whatever
                        // the posted form said.
                        model.IsSpecial = false;
                        model.IsCustom = true;
                        SiteAdminMapService.Add(model);
                        result = Json(1);
                    }
                    catch (Exception ex)
                    {
                        ControllerContext.HttpContext.Response.StatusCode = 500;
                        result = Content(ex.Message, "text/html", Encoding.UTF8);
                    }
                }
                else
                {
                    result = PartialView(model);
                }

            }
            return result ?? PartialView();

        }

        [HttpPost]
        public ActionResult EditOrDelete(CmsSiteAdminMap model)
        {
            ActionResult result = null;
            if (model != null)
            {
                if (ModelState.IsValid)
                {
                    // The button that was pressed decides the operation, because each button posts
                    // its own non-empty form field.
                    bool save = !String.IsNullOrEmpty(ControllerContext.HttpContext.Request.Form["btnSave"]);
                    bool delete = !String.IsNullOrEmpty(ControllerContext.HttpContext.Request.Form["btnDelete"]);
                    try
                    {
                        
                        model.IsSpecial = false;
                        // Exactly one of save or delete must be set; both or neither change
                        // nothing and return JSON 0. IsSpecial is cleared before either operation,
                        // so a saved node is never stored as special.
                        if (save && !delete)
                        {
                            SiteAdminMapService.Save(model);
                            result = Json(1);
                        }
                        else
                        {
                            if (!save && delete)
                            {
                                SiteAdminMapService.Remove(model);
                                result = Json(1);
                            }
                            else
                            {
                                result = Json(0);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ControllerContext.HttpContext.Response.StatusCode = 500;
                        result = Content(ex.Message, "text/html", Encoding.UTF8);
                    }
                }
                else
                {
                    result = PartialView(model);
                }

            }
            return result ?? PartialView();

        }


    }
}
