/*
 * Wires the CMS business layer into the shared dependency locator and the search configuration at
 * startup. Register calls four helpers in turn. Three of them put entity services, a keyed
 * page-revision service and validation services into DependencyServiceLocator.Current. The fourth
 * adds two named search areas to CmsSearchServiceConfiguration. Each registration creates its own
 * service instance, so the same class can sit behind more than one entry as separate objects.
 * Register must run before code asks the locator for these interfaces or searches these areas.
 */
using System;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.BizFacade.Validation;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.ValidationService;

namespace Lannorex.ContentManagementFramework.BizFacade
{
    /// <summary>
    /// <para>
    ///     Точка регистрации бизнес-сервисов.
    /// </para>
    /// </summary>
    public static class BusinessFacadePolicy
    {
        #region Регистрация сервисов

        /// <summary>
        /// Регистрация бизнес-сервисов текущей бибиолтеки в реестре сервисов.
        /// </summary>
        /// <remarks>
        /// При необходимости логику регистрации можно перенести в библиотеку со специфическими реализациями сервисов,
        /// не забыв при этом внести соответствующие правки в .ASP.
        /// </remarks>
        public static void Register()
        {
            // The helpers run in this fixed order, and a throw in any of them stops the calls
            // after it, which leaves the later groups unregistered.
            RegisterBusinessServices();
            RegisterEntityRevisionServices();
            RegisterValidationServices();
            RegisterSearchServices();
        }

        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// Регистрация бизнес-сервисов.
        /// </summary>
        private static void RegisterBusinessServices()
        {
            // Each entity type is registered under IEntityBusinessService with its own key type. A
            // lookup succeeds only when both the entity and key type arguments match the
            // registration exactly.
            var serviceLocator = DependencyServiceLocator.Current;
            serviceLocator.Register<IEntityBusinessService<CmsSiteAdminMap, int>>(new CmsSiteAdminMapService());
            serviceLocator.Register<IEntityBusinessService<CmsDashboard, int>>(new CmsDashboardService());
            serviceLocator.Register<IEntityBusinessService<CmsUserInformation, int>>(new CmsUserInformationService());
            serviceLocator.Register<IEntityBusinessService<CmsUserGroup, int>>(new CmsUserGroupService());
            serviceLocator.Register<IEntityBusinessService<CmsUser, int>>(new CmsUserService());
            serviceLocator.Register<IEntityBusinessService<CmsMedia, int>>(new CmsMediaService());
            serviceLocator.Register<IEntityBusinessService<CmsContentType, int>>(new CmsContentTypeService());
            serviceLocator.Register<IEntityBusinessService<CmsContent, int>>(new CmsContentService());
            serviceLocator.Register<IEntityBusinessService<CmsTemplate, int>>(new CmsTemplateService());
            serviceLocator.Register<IEntityBusinessService<CmsPage, int>>(new CmsPageService());
            serviceLocator.Register<IEntityBusinessService<CmsPageControl, int>>(new CmsPageControlService());
            serviceLocator.Register<IEntityBusinessService<CmsModule, int>>(new CmsModuleService());
            // CmsWorkflow is the one entity keyed by Guid rather than int, so lookups for it must
            // ask for IEntityBusinessService<CmsWorkflow, Guid>.
            serviceLocator.Register<IEntityBusinessService<CmsWorkflow, Guid>>(new CmsWorkflowService());
            serviceLocator.Register<IEntityBusinessService<CmsWorkflowHistory, int>>(new CmsWorkflowHistoryService());
            serviceLocator.Register<IEntityBusinessService<CmsEntityAnnotation, int>>(new CmsEntityAnnotationService());
            serviceLocator.Register<IEntityBusinessService<CmsEntityMetaFieldLink, int>>(new CmsEntityMetaFieldLinkService());
        }

        private static void RegisterEntityRevisionServices()
        {
            var serviceLocator = DependencyServiceLocator.Current;
            // Registered under the name "Page" rather than by type alone, so lookups of
            // ICmsEntityRevisionService must give that string. This is a second CmsPageService
            // instance, separate from the one registered as the CmsPage business service.
            serviceLocator.Register<ICmsEntityRevisionService>("Page", new CmsPageService());
        }

        /// <summary>
        /// Регистрация поисковых сервисов
        /// </summary>
        private static void RegisterSearchServices()
        {
            // Each search area pairs a name with a CmsSearchService and a projection that maps a
            // found entity to a CmsAdminSearchResult. For pages, the result takes its
            // TypeParameter from the page itself and its title from PageName.
            CmsSearchServiceConfiguration.RegisterSearchArea(
                "Pages",
                new CmsSearchService<CmsPage>(
                    page => new CmsAdminSearchResult
                    {
                        Id = page.Id,
                        TypeParameter = page.TypeParameter,
                        Title = page.PageName
                    })
                );

            // Media results always carry the fixed TypeParameter "MediaContent", and their title
            // comes from MediaContentName.
            CmsSearchServiceConfiguration.RegisterSearchArea(
                "Media",
                new CmsSearchService<CmsMediaContent>(
                    content => new CmsAdminSearchResult
                    {
                        Id = content.Id,
                        TypeParameter = "MediaContent",
                        Title = content.MediaContentName
                    })
                );
        }

        /// <summary>
        /// Регистрация сервисов валидации
        /// </summary>
        private static void RegisterValidationServices()
        {
            // Validation services are registered here for CmsPage and CmsEntityMeta only.
            var serviceLocator = DependencyServiceLocator.Current;
            serviceLocator.Register<IEntityValidationService<CmsPage>>(new CmsPageValidationService());
            serviceLocator.Register<IEntityValidationService<CmsEntityMeta>>(new CmsEntityMetaValidationService());
        }
        #endregion
    }
}
