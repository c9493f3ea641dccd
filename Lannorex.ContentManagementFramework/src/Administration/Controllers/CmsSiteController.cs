/*
 * Backs the CMS admin pages that list, create, edit, clone and export sites, for members of the
 * Developers group. The POST actions Add, Edit and Clone all end in UpdateSiteProperties, which
 * stores the form's properties on the site, adds a domain from SiteUrl and puts the selected users
 * into an "Administration access" group found or created by GetOrCreateAdminAccessUserGroup. Edit
 * first deletes the site's access group and all its domains, so both are rebuilt from the posted
 * form. Export and Clone share one import/export manager, created the first time it is used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controls;
using System.Web;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Managers;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.BusinessService;
using Telerik.Web.Mvc;
using System.IO;
using Lannorex.DomainFramework.Common;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using System.Web.Routing;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    /// <summary>
    /// Контроллер для работы с сайтами, необходимый для работы CMS панели
    /// </summary>
    [CmsAuthorize(UserGroups = "Developers")]
    public class CmsSiteController : CmsAdminController
    {
        /// <summary>
        /// Менеджер импорта/экспорта
        /// </summary>
        private CmsSiteImportExportManager _siteImportExportManager;

        /// <summary>
        /// Сервис доменов сайта
        /// </summary>
        private IEntityBusinessService<CmsDomain, int> _domainService;

        /// <summary>
        /// Сервис для работы с группами пользователей
        /// </summary>
        private readonly CmsUserGroupService _userGroupService;

        /// <summary>
        /// Менеджер импорта/экспорта
        /// </summary>
        public CmsSiteImportExportManager SiteImportExportManager
        {
            get
            {
                // Built on first access and kept for the life of this controller instance, so
                // Clone and Export in one request use the same manager.
                if (_siteImportExportManager == null)
                {
                    _siteImportExportManager = new CmsSiteImportExportManager();
                }

                return _siteImportExportManager;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public CmsSiteController()
        {
            // Each controller instance builds its own domain and user-group services; Edit and
            // UpdateSiteProperties use both of them.
            _domainService = new BusinessServiceFacade<CmsDomain, int>();
            _userGroupService = new CmsUserGroupService();
        }

        /// <summary>
        /// Возвращает View c таблицей сайтов
        /// </summary>
        /// <param name="pageSize">Количество отображаемых страниц</param>
        /// <returns>View c представлением таблички сайтов</returns>
        public virtual ActionResult Index(int? pageSize)
        {
            // A missing pageSize falls back to DefaultPageSize, so Index(null) uses the default
            // and Index(25) uses 25. The value only goes to the view; the site list itself is not
            // paged here.
            int p = pageSize ?? DefaultPageSize;
            
            var sites = SiteService.FindAll();

            ViewBag.PageSize = p;
            // Total is the count of every site, not of one page.
            ViewBag.Total = sites.Count();

            return View(sites);
        }

        /// <summary>
        /// Возвращает объект GridModel, необходимый для отображения таблицы сайтов
        /// </summary>
        /// <param name="pageSize">Количество отображаемых страниц</param>
        /// <returns>View c объектом GridModel</returns>
        [GridAction]
        public virtual ActionResult _Index(int? pageSize)
        {
            // pageSize is not read; the full site list is handed over in the GridModel.
            var sites = SiteService.FindAll();

            return View(new GridModel<CmsSite> {Data = sites});
        }


        /// <summary>
        /// Возвращает View, осуществляющий переход на страницу создания нового сайта
        /// </summary>
        /// <returns>View для создания нового сайта</returns>
        public ActionResult Add()
        {
            // A new site starts with no assigned users, and every user returned by GetAllUser is
            // offered for selection.
            return View(new CmsAdminSiteModel
            { AssignedUsers = new List<CmsUser>(), AllUsers = GetAllUser()});
        }

        /// <summary>
        /// Создает новый сайт в текущем экземпляре
        /// </summary>
        /// <param name="model">Модель представления</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Add(CmsAdminSiteModel model)
        {
            if (!ModelState.IsValid)
            {
                // The user lists are not posted back with the form, so they are rebuilt before the
                // view is shown again; the assigned list comes back empty.
                model.AllUsers = GetAllUser();
                model.AssignedUsers = new List<CmsUser>();
                return View(model);
            }

            var newSite = new CmsSite
                              {
                                   SiteName = model.SiteName,
                                   SiteGroupId = model.SiteGroupId
                              };
            // The site is added before UpdateSiteProperties because that method uses newSite.Id
            // for the new domain and for the access-group lookup.
            SiteService.Add(newSite);

            UpdateSiteProperties(model, newSite);

            return RedirectToAction("Index");
        }


        /// <summary>
        /// Возвращает View для редактирования сайта
        /// </summary>
        /// <param name="id">ID сайта</param>
        /// <returns>View для редактирования сайта</returns>
        public ActionResult Edit(int id)
        {
            var site = SiteService.FindOne(id);

            // Takes the first group of any name whose SiteId equals id, while the POST Edit
            // deletes only the group named "Administration access".
            CmsUserGroup adminAccessUserGroup = _userGroupService.FindAll()
                .FirstOrDefault(x => x.SiteId == id);
            
            List<CmsUser> assignedUsers = null;

            if (adminAccessUserGroup != null)
            {
                assignedUsers = new CmsUserService()
                    .GetForUserGroup(adminAccessUserGroup.Id)
                    .ToList();
            }

            var model = new CmsAdminSiteModel
                            {
                                Id = site.Id,
                                SiteName = site.SiteName,
                                SiteUrl = site.Domains != null && site.Domains.Any() ?
                                          site.Domains.ElementAt(0).Hostname : null,
                                SiteGroupId = site.SiteGroupId,
                                AssignedUsers = assignedUsers ?? new List<CmsUser>(),
                                AllUsers = assignedUsers != null && assignedUsers.Any() ? 
                                           GetAllUser().Except(assignedUsers) : GetAllUser()
                            };

            return View(model);
        }

        /// <summary>
        /// Изменяет параметры сайта
        /// </summary>
        /// <param name="model">Модель представления</param>
        /// <returns>Редиректит на представление об изменении сайта</returns>
        [HttpPost]
        public ActionResult Edit(CmsAdminSiteModel model)
        {
            if (!ModelState.IsValid)
            {
                model.AllUsers = GetAllUser();
                model.AssignedUsers = new List<CmsUser>();
                return View(model);
            }

            CmsSite site = SiteService.FindOne(model.Id);

            if (site != null)
            {
                // The access group is deleted and then found or created again by
                // UpdateSiteProperties, which assigns only the users selected in this form.
                CmsUserGroup deleteGroup =
                    _userGroupService.FindAll().FirstOrDefault(x => x.SiteId == site.Id &&
                        x.GroupName == "Administration access");

                if (deleteGroup != null)
                {
                    _userGroupService.Remove(deleteGroup);
                }

                site.SiteName = model.SiteName;
                site.SiteGroupId = model.SiteGroupId;
                SiteService.Save(site);

                // Every domain of the site is removed; UpdateSiteProperties then adds at most one,
                // so a site with two domains has no more than one after saving.
                IEnumerable<CmsDomain> domains = _domainService.FindAll().Where(x => x.SiteId == site.Id);
                if (domains.Any())
                {
                    foreach (var domain in domains)
                    {
                        _domainService.Remove(domain);
                    }
                }
                
                UpdateSiteProperties(model, site);
            }

            // The redirect happens whether or not a site with model.Id was found.
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Метод, возвращающий список всех пользователей в системе
        /// </summary>
        private IEnumerable<CmsUser> GetAllUser()
        {
            // Calls the management listing with the fixed arguments 1, 100, null and null and
            // keeps only each entry's LoggedInUser.
            return new CmsUserInformationService()
                .GetAllUserInformationForManagement(1, 100, null, null)
                .Select(e => e.LoggedInUser);
        }

        /// <summary>
        /// Возвращает View для страницы с формой клонирования сайта
        /// </summary>
        /// <returns>View c формой клонирования сайта</returns>
        public ActionResult Clone()
        {
            // IsCloneMode tells the view to show the clone form rather than the plain add form.
            var model = new CmsAdminSiteModel
                            {
                                IsCloneMode = true,
                                AllUsers = GetAllUser(),
                                AssignedUsers = new List<CmsUser>()
                            };

            return View(model);
        }

        /// <summary>
        /// Клонирует сайт в текущем экземпляре. 
        /// </summary>
        /// <remarks>
        /// В странице редиректа отправляет модель только с Id клонированного сайта, поэтому в моделе мы 
        /// получим пустые строки для всех остальных полей
        /// </remarks>
        /// <param name="model">Модель представления</param>
        /// <returns>Редирект на "главную" страницу</returns>
        [HttpPost]
        public ActionResult Clone(CmsAdminSiteModel model)
        {
            if (!ModelState.IsValid)
            {
                // IsCloneMode is set again so the redisplayed form stays in clone mode.
                model.IsCloneMode = true;
                model.AllUsers = GetAllUser();
                model.AssignedUsers = new List<CmsUser>();
                return View(model);
            }

            // The site with SiteToCloneId is copied under the new name, and the copy then goes
            // through the same property, domain and user steps as Add.
            var newSite = SiteImportExportManager.Clone(SiteService.FindOne(model.SiteToCloneId), model.SiteName);

            UpdateSiteProperties(model, newSite);

            return RedirectToAction("Index");
        }

        /// <summary>
        /// Возвращает архивированный сайт
        /// </summary>
        /// <param name="id">ID сайта</param>
        public ActionResult Export(int id)
        {
            var site = SiteService.FindOne(id);

            // The archive is sent as application/x-gzip with the site name as the download name;
            // an unknown id leads back to Index.
            if (site != null)
                return File(SiteImportExportManager.Export(site), "application/x-gzip", site.SiteName);

            return RedirectToAction("Index");
        }

        /// <summary>
        /// Обновляет прочие параметры сайта
        /// </summary>
        /// <param name="model">Модель главного представления</param>
        /// <param name="newSite">Сайт, для которого проходит обновление</param>
        private void UpdateSiteProperties(CmsAdminSiteModel model, CmsSite newSite)
        {
            CmsSiteProperties properties = model.ConvertToSiteProperties();

            // The converted properties are saved as the site's meta value under the key
            // "cmsSiteProperties".
            newSite.SetMetaValue("cmsSiteProperties", properties, true);

            // A domain is created only when SiteUrl is not empty, and its Hostname is the SiteUrl
            // text as entered.
            if (!string.IsNullOrEmpty(properties.SiteUrl))
            {
                var domain = new CmsDomain
                {
                    Hostname = properties.SiteUrl,
                    SiteId = newSite.Id
                };

                TrackingEntityObjectMediator.TrackEntity(domain);
                _domainService.Add(domain);
            }

            // The group is looked up or created even when no user is selected, so a new group can
            // end up with no members.
            CmsUserGroup adminAccessGroup = GetOrCreateAdminAccessUserGroup(newSite);

            if (model.SelectedUsers != null)
            {
                foreach (int userId in model.SelectedUsers)
                {
                    // Each selected user id gets its own AssignToGroups call with the single
                    // access group.
                    UserInformationService.AssignToGroups(userId, new [] { adminAccessGroup });
                }
            }
        }

        /// <summary>
        /// Получает или создает группу пользователей для администрирования
        /// </summary>
        /// <param name="site">Сайт</param>
        private CmsUserGroup GetOrCreateAdminAccessUserGroup(CmsSite site)
        {
            // Three kinds of group match: one with this site's id, one for the site's group that
            // has no SiteId, and one with neither id. If more than one of them exists,
            // SingleOrDefault throws InvalidOperationException; for example, a site group and a
            // global group together make it throw.
            CmsUserGroup adminAccessGroup = MembershipService.GetAllUserGroups()
                .SingleOrDefault(userGroup => userGroup.GroupName == "Administration access" &&
                    (userGroup.SiteId == site.Id ||
                     (userGroup.SiteGroupId == site.SiteGroupId && !userGroup.SiteId.HasValue) ||
                     (!userGroup.SiteGroupId.HasValue && !userGroup.SiteId.HasValue)));
            if (adminAccessGroup == null)
            {
                // The current context site is saved so the group can be added while the target
                // site is the context site. The finally block restores it even if Add throws. The
                // group is marked as a system group with SiteCategory Site, and no SiteId is set
                // here.
                CmsSite tmpSite = CmsContext.ContextSite;
                try
                {
                    CmsContext.ContextSite = site;

                    adminAccessGroup = new CmsUserGroup
                    {
                        GroupName = "Administration access",
                        SiteCategory = SiteAwareCategory.Site,
                        IsSystem = true
                    };

                    _userGroupService.Add(adminAccessGroup);
                }
                finally
                {
                    CmsContext.ContextSite = tmpSite;
                }
            }
            return adminAccessGroup;
        }
    }
}
