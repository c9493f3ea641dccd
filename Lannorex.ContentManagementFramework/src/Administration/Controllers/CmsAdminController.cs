/*
 * Base class for CMS admin controllers. It exposes a fixed page size, the current site, a model
 * mapper, lazily created services, and two delete actions that call the overridable _Delete. It
 * also renders navigation partials from the admin site map. The map for the current user is loaded
 * once into a field and reused. GetCurrentAdminSection matches the request path against that map
 * and builds a one-level tree with GetTreeNode. SubNavigation flattens that tree, optionally
 * headed by the parent's tree. MenuMap marks a first-level node as selected by climbing from the
 * deepest node that matches the URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.ContentManagementFramework.SystemFacade.Common;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    [CmsAuthorize]
    [FirstLoginActionFilter]
    public abstract class CmsAdminController : CmsBaseController
    {
        /// <summary>
        /// Содержит количество объектов, которые будут отображаться на странице.
        /// </summary>
        public int DefaultPageSize
        {
            get { return 20; }
        }

        /// <summary>
        /// Контекст для работы с сайтом.
        /// </summary>
        public CmsSite ContextSite
        {
            get { return CmsContext.ContextSite; }
        }

        /// <summary>
        /// Возвращает преобразователь логики
        /// </summary>
        public IModelMapper ModelMapper
        {
            // Resolved from the service locator on every access; unlike the services below, the
            // instance is not kept in a field.
            get { return DependencyServiceLocator.Current.GetInstance<IModelMapper>(); }
        }

        private CmsSiteAdminMapService _siteAdminMapService;

        /// <summary>
        /// Сервис для выгрузок всех нод меню.
        /// </summary>
        protected virtual CmsSiteAdminMapService SiteAdminMapService
        {
            get
            {
                // The service is created on first access and reused for the rest of this
                // controller instance's life. Derived classes can override the property to supply
                // a different instance.
                if (_siteAdminMapService == null)
                {
                    _siteAdminMapService = new CmsSiteAdminMapService();
                }

                return _siteAdminMapService;
            }
        }

        private CmsUserInformationService _userInformationService;

        /// <summary>
        /// Сервис для работы с <see cref="CmsUserInformation"/>
        /// </summary>
        protected virtual CmsUserInformationService UserInformationService
        {
            get
            {
                if (_userInformationService == null)
                {
                    _userInformationService = new CmsUserInformationService();
                }

                return _userInformationService;
            }
        }

        private CmsEntityMetaInformationService _entityMetaInformationService;

        /// <summary>
        /// Сервис для работы с <see cref="CmsEntityMetaInformation"/>
        /// </summary>
        protected virtual CmsEntityMetaInformationService EntityMetaInformationService
        {
            get
            {
                if (_entityMetaInformationService == null)
                {
                    _entityMetaInformationService = new CmsEntityMetaInformationService();
                }

                return _entityMetaInformationService;
            }
        }

        /// <summary>
        /// Удаляет сущность с указанным Id.
        /// </summary>
        /// <param name="id">Идентификатор удаляемой сущности.</param>
        /// <returns>JSON со значением 1 при успешном удалении, иначе 0.</returns>
        [HttpDelete]
        public virtual ActionResult DeleteAjax(int id)
        {
            ActionResult result = null;

            try
            {
                // True from _Delete becomes 1 and false becomes 0. The base _Delete throws, so
                // unless a derived class overrides it, the catch branch below always runs.
                result = Json(_Delete(id) ? 1 : 0);
            }
            catch (Exception e)
            {
                // Failures come back as status 500 with the exception message as the body, so the
                // caller gets the error text rather than a JSON flag.
                ControllerContext.HttpContext.Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                result = Content(e.Message, "text/html", System.Text.Encoding.UTF8);
            }

            return result;
        }

        /// <summary>
        /// Удаляет сущность с указанным Id.
        /// </summary>
        /// <param name="id">Идентификатор удаляемой сущности.</param>
        /// <returns>Redirect метод на метод списка.</returns>
        [HttpPost]
        public virtual ActionResult Delete(int id)
        {
            ActionResult result = null;

            try
            {
                this._Delete(id);
                // The boolean from _Delete is ignored here, so a false result still redirects to
                // Index; only an exception prevents the redirect.
                result = RedirectToAction("Index");
            }
            catch (Exception e)
            {
                ControllerContext.HttpContext.Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                result = Content(e.Message, "text/html", System.Text.Encoding.UTF8);
            }

            return result;
        }

        /// <summary>
        /// Returns view with site map - tree
        /// </summary>
        /// <returns>View with sitemap.</returns>
        public virtual ActionResult MenuMap()
        {
            // Selection is resolved against every map node from FindAll, while the rendered roots
            // are only the first-level nodes returned for the current user.
            var nodes = SiteAdminMapService.FindAll();
            var root = SiteAdminMapService.GetFirstLevelNodes(CmsContext.ContextUser);
            // AbsolutePath excludes the query string, so only the path part takes part in URL
            // matching.
            var absolutePath = Request.Url.AbsolutePath;
            var model = root.Select(p => new CmsAdminSitemapModel
            {
                Title = p.NodeTitle, 
                Url = p.NodeUrl, 
                IsSelected = SelectedNodeItem(false, absolutePath, p, nodes)
            });

            return PartialView(model);
        }

        private bool SelectedNodeItem(bool initResultValue, string currentUrl, CmsSiteAdminMap item, IEnumerable<CmsSiteAdminMap> items)
        {
            // Picks the deepest node whose URL occurs anywhere inside currentUrl; among equal
            // levels the first in the sequence wins. Example: nodes "/a" (level 1) and "/a/b"
            // (level 2, parent "/a"), currentUrl "/a/b/edit". Level 2 matches first, the recursion
            // below repeats with "/a", which resolves to level 1, and only the item whose NodeUrl
            // is exactly "/a" returns true.
            var url = items.OrderByDescending(x => x.Level).FirstOrDefault(x => currentUrl.Contains(x.NodeUrl));
            
            // No match, or a match at level 0, means no first-level item is selected.
            if (url == null || url.Level == 0)
                return false;

            if (url.Level == 1)
            {
                if (item.NodeUrl == currentUrl)
                    return true;
                return false;
            }
 
            // Climbs one step by repeating the search with the parent node's URL as the current
            // URL, until a level-1 match decides the result. initResultValue is simply overwritten
            // by the recursive result.
            initResultValue =SelectedNodeItem(initResultValue, items.FirstOrDefault(x => x.Id == url.ParentNodeId).NodeUrl, item, items);
            return initResultValue;
        }

        /// <summary>
        /// Returns sub navigation model for cms admin.
        /// </summary>
        /// <param name="includeParent">Показывает, следует ли включать представление родителя в получаемую модель.</param>
        /// <returns>View with cms admin sub navigation view.</returns>
        public virtual ActionResult SubNavigation(bool includeParent = true)
        {
            // GetCurrentAdminSection never returns null, but when nothing matches it returns an
            // empty node whose RootInstance is null, which the check below filters out.
            var currentNode = GetCurrentAdminSection();
            CmsAdminEntityTreeNode<CmsSiteAdminMap>[] nodes = null;
            if (currentNode != null && currentNode.RootInstance != null)
            {
                if (includeParent)
                {
                    // The parent is added only when it exists in the user's map and has Level
                    // above 0. Its one-level tree yields the parent followed by its children, the
                    // current node among them.
                    if (currentNode.RootInstance.ParentNodeId != null)
                    {
                        var all = GetFullCmsAdminMap();
                        var parent = GetFullCmsAdminMap().FirstOrDefault(p => p.Id == currentNode.RootInstance.ParentNodeId.Value);

                        if (parent != null && parent.Level > 0)
                        {
                            CmsAdminEntityTreeNode<CmsSiteAdminMap> parentNode = GetTreeNode(parent, all, 1);
                            nodes = new[] { parentNode };
                            if (parentNode.NestedTreeNodes != null)
                            {
                                nodes = nodes.Concat(parentNode.NestedTreeNodes).ToArray();
                            }
                        }
                    }
                }

                // Used when includeParent is false or no suitable parent was found, so the list
                // starts with the current node itself.
                if (nodes == null)
                {
                    nodes = new[] { currentNode };
                }

                // The current node's own children are always appended last. With a parent
                // included, the current node therefore appears once among the parent's children,
                // followed by its own children.
                if (currentNode.NestedTreeNodes != null)
                {
                    nodes = nodes.Concat(currentNode.NestedTreeNodes).ToArray();
                }
            }

            // A null list becomes empty. Hidden nodes are dropped, and only title and URL reach
            // the view.
            return PartialView((nodes ?? (new List<CmsAdminEntityTreeNode<CmsSiteAdminMap>>().ToArray())).Where(p => p.RootInstance.IsVisible).Select(p => new CmsAdminSitemapModel { Title = p.RootInstance.NodeTitle, Url = p.RootInstance.NodeUrl }));
        }

        /// <summary>
        /// Per-instance cache of the user's admin map, filled on the first call to
        /// GetFullCmsAdminMap.
        /// </summary>
        private IList<CmsSiteAdminMap> fullCmsAdminMap = null;

        /// <summary>
        /// Получает полное дерево элементов навигации по сайту администратора.
        /// </summary>
        /// <returns>Полное дерево элементов навигации по сайту администратора.</returns>
        protected IList<CmsSiteAdminMap> GetFullCmsAdminMap()
        {
            // The service is queried only while the field is null. Later calls, including repeated
            // calls within one action, return the same list.
            return fullCmsAdminMap ?? (fullCmsAdminMap = SiteAdminMapService.FindAllForUser(CmsContext.ContextUser).ToList());
        }

        /// <summary>
        /// Удаляет сущность с указанным Id.
        /// </summary>
        /// <param name="id">Идентификатор удаляемой сущности.</param>
        /// <returns>true, если сущность удалена.</returns>
        protected virtual bool _Delete(int id)
        {
            // Derived controllers must override this for Delete and DeleteAjax to do anything
            // other than report an error.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Retrieves current administration section tree node by current url
        /// </summary>
        /// <returns>Teee node with root equals to current admin section.</returns>
        protected virtual CmsAdminEntityTreeNode<CmsSiteAdminMap> GetCurrentAdminSection()
        {
            CmsAdminEntityTreeNode<CmsSiteAdminMap> result = null;
            var all = GetFullCmsAdminMap();
            if (all != null)
            {
                // Requires a case-insensitive, exact match of the full request path; if several
                // nodes share the URL, the first one in the list is used.
                CmsSiteAdminMap current = all.FirstOrDefault(p => p.NodeUrl.Equals(HttpContext.Request.Path, StringComparison.OrdinalIgnoreCase));
                if (current != null)
                {
                    result = GetTreeNode(current, all, 1);
                }
            }

            return result ?? new CmsAdminEntityTreeNode<CmsSiteAdminMap>();
        }

        protected static CmsAdminEntityTreeNode<CmsSiteAdminMap> GetTreeNode(CmsSiteAdminMap cmsSiteAdminMap, IEnumerable<CmsSiteAdminMap> allCmsSiteAdminMaps)
        {
            // Int32.MaxValue effectively removes the depth limit, so the whole subtree below the
            // node is built.
            return GetTreeNode(cmsSiteAdminMap, allCmsSiteAdminMaps, Int32.MaxValue);
        }

        protected static CmsAdminEntityTreeNode<CmsSiteAdminMap> GetTreeNode(CmsSiteAdminMap cmsSiteAdminMap, IEnumerable<CmsSiteAdminMap> allCmsSiteAdminMaps, int depth)
        {
            CmsAdminEntityTreeNode<CmsSiteAdminMap> result = null;
            // Null arguments or a negative depth give null. Depth counts down per level, so with
            // depth 1 the children are built at depth 0. Each child's NestedTreeNodes then holds
            // one null entry per grandchild.
            if (cmsSiteAdminMap != null && allCmsSiteAdminMaps != null && depth >= 0)
            {
                // RootInstance is a new object holding only the seven properties listed. Any other
                // property, such as Level, keeps its default value.
                result = new CmsAdminEntityTreeNode<CmsSiteAdminMap>()
                {
                    RootInstance = new CmsSiteAdminMap
                    {
                        Id = cmsSiteAdminMap.Id,
                        NodeTitle = cmsSiteAdminMap.NodeTitle,
                        NodeUrl = cmsSiteAdminMap.NodeUrl,
                        IsVisible = cmsSiteAdminMap.IsVisible,
                        IsSpecial = cmsSiteAdminMap.IsSpecial,
                        HasChildren = cmsSiteAdminMap.HasChildren,
                        ParentNodeId = cmsSiteAdminMap.ParentNodeId
                    },
                    NestedTreeNodes = allCmsSiteAdminMaps.Where(p => p.ParentNodeId == cmsSiteAdminMap.Id).Select(p => GetTreeNode(p, allCmsSiteAdminMaps, depth - 1)).ToArray()
                };
            }

            return result;
        }

        internal void SetFolders(int? currentId = null)
        {
            // Fills ViewBag.Folders with every media folder except the one with currentId; a null
            // currentId excludes Id 0. Each name is left-padded with one non-breaking space per
            // Level, so "Docs" at level 2 becomes two spaces followed by "Docs".
            ViewBag.Folders = new SelectList(new CmsMediaService().FindAllWithSubfolders()
                .Where(e => e.Id != (currentId ?? 0))
                .Select(e => new { Id = e.Id, FolderName = e.FolderName.PadLeft(e.FolderName.Length + e.Level, Convert.ToChar("\xa0")) }),
            "Id", "FolderName");
        }
    }
}
