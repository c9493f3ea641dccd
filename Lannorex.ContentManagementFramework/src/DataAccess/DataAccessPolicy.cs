/*
 * Wires the content-management data layer into the shared DependencyServiceLocator at startup.
 * Register is the single public entry point: it installs a default view scheme builder, settles
 * which connection-string resolver to use, then passes that resolver to one private setup method
 * per entity group. Each setup method repeats one pattern: a unit-of-work factory built from the
 * resolved connection string, usually a data mapper, usually a repository with stored-procedure
 * names filled in, and pairs that map a domain command type to the data command type registered
 * for it. After the entities, Register chains CMS-specific name and schema handlers onto framework
 * classes, installs query slicers, and maps the generic search command.
 */
using System;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.DataAccess;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.DataAccess.ExpressionSlicers;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CmsUser;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands.CmsUser;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers;
using Lannorex.ContentManagementFramework.DataAccess.Contents;
using Lannorex.ContentManagementFramework.SystemFacade.Contents;

namespace Lannorex.ContentManagementFramework.DataAccess
{
    /// <summary>
    /// Holds no state of its own. Everything it configures lives in
    /// DependencyServiceLocator.Current and SlicerServiceFacade.Current, so calling Register a
    /// second time repeats every registration against those same shared services.
    /// </summary>
    public static class DataAccessPolicy
    {
        /// <summary>
        /// The argument maps an entity type to its connection string, and a null argument falls
        /// back to CmsDataRepositoryConfiguration.DefineConnectionString. The resolver is called
        /// once per type handed to it below, for example typeof(CmsSite) in SetCmsSite, so a custom
        /// resolver can send different entity types to different databases. Not every call passes
        /// the entity's own type: the container and GenericCmsEntity factories in SetCmsContent ask
        /// for typeof(CmsContent).
        /// </summary>
        public static void Register(Func<Type, string> dataConnectionResolver)
        {
            // The view scheme builder does not depend on the resolver. It is the only service in
            // this file set through SetDefaultService rather than Register.
            DependencyServiceLocator.Current
                .SetDefaultService<IContentSchemeBuilder>(new Sql2008ViewSchemeBuilder());

            // The fallback must be settled before the first setup call, because every setup method
            // invokes the resolver directly without checking it for null.
            if (dataConnectionResolver == null)
            {
                dataConnectionResolver = CmsDataRepositoryConfiguration.DefineConnectionString;
            }

            // Доступ к даннным:
            // ... Сайты:
            SetCmsSiteAdminMap(dataConnectionResolver);
            SetCmsSiteGroup(dataConnectionResolver);
            SetCmsSite(dataConnectionResolver);
            SetCmsDomain(dataConnectionResolver);
            // ... Пользователи:
            SetCmsUserGroup(dataConnectionResolver);
            SetCmsUser(dataConnectionResolver);
            SetCmsUserInformation(dataConnectionResolver);
            // ... Метаданные:
            SetCmsEntityMetaField(dataConnectionResolver);
            SetCmsEntityMetaFieldLink(dataConnectionResolver);
            SetCmsEntityMeta(dataConnectionResolver);
            SetCmsEntityMetaInformation(dataConnectionResolver);
            // ... Медиа:
            SetCmsMimetype(dataConnectionResolver);
            SetCmsMediaContentTag(dataConnectionResolver);
            SetCmsMediaFile(dataConnectionResolver);
            SetCmsMedia(dataConnectionResolver);
            SetCmsMediaContent(dataConnectionResolver);
            SetCmsMediaContentFileLink(dataConnectionResolver);
            // ... Контент:
            SetCmsContentType(dataConnectionResolver);
            // ... Страницы:
            SetCmsDashboard(dataConnectionResolver);
            SetCmsTemplate(dataConnectionResolver);
            SetCmsTemplateRegion(dataConnectionResolver);
            SetCmsPage(dataConnectionResolver);
            SetCmsPageControl(dataConnectionResolver);
            SetCmsModule(dataConnectionResolver);
            SetCmsWorkflow(dataConnectionResolver);
            SetCmsWorkflowHistory(dataConnectionResolver);
            SetCmsPageContainer(dataConnectionResolver);
            SetCmsEntityAnnotation(dataConnectionResolver);
            SetCmsEntityAnnotationContainer(dataConnectionResolver);
            SetCmsContent(dataConnectionResolver);
            // Languages come last among the entities. Like content types, they use the repository
            // returned by CreateMixedRepository.
            SetCmsSystemLanguages(dataConnectionResolver);

            // These two calls run after every entity setup method has returned. They attach the
            // CMS name mapper and scheme builder as successors of the framework's SqlEntityHelper
            // and SchemaBuilder; how a successor is consulted is decided inside those framework
            // classes.
            SqlEntityHelper.SetSuccessor(new CmsEntityNameMapper());
            SchemaBuilder.SetSuccessor(new CmsEntitySchemeBuilder());

            // Slicers are installed after all repositories and mappers; see InitSlicers for the
            // two filters it adds.
            InitSlicers();

            // The open generic definitions are paired here, so one registration covers
            // CmsEntitySearchCommand for any entity type argument, instead of one closed pair per
            // entity as the setup methods below use.
            DependencyServiceLocator.Current.Register(
                typeof(CmsEntitySearchCommand<>),
                typeof(CmsEntitySearchDataCommand<>));
        }

        /// <summary>
        /// Builds the repository with CreateMixedRepository, which yields a
        /// DynamicSqlEntityDataRepository, and assigns no stored-procedure names, so the repository
        /// keeps whatever that factory method configured. The mapper is the CMS deep mapper, the
        /// same generic class used for content types and GenericCmsEntity.
        /// </summary>
        private static void SetCmsSystemLanguages(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsSystemLanguage, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsSystemLanguage))));
            locator.Register<ISqlEntityDataMapper<CmsSystemLanguage, int>>(
                new CmsBaseSqlEntityDeepDataMapper<CmsSystemLanguage, int>());
            DynamicSqlEntityDataRepository<CmsSystemLanguage, int> repository = SqlEntityDataRepositoryConfiguration<CmsSystemLanguage, int>
                .CreateMixedRepository();
            locator.Register<IEntityDataRepository<CmsSystemLanguage, int>>(repository);
        }

        /// <summary>
        /// Adds two filters to the shared slicer service: a site-scope filter for
        /// CmsSiteEntityObject and a soft-delete filter for IDeletableEntity.
        /// </summary>
        private static void InitSlicers()
        {
            ISlicerService slicerService = SlicerServiceFacade.Current;
            // AddDynamic takes a factory rather than a fixed expression. The context site is
            // therefore read from ICmsContext each time the factory runs, not once while Register
            // runs; a fixed expression would freeze whichever site was current at startup.
            slicerService.AddDynamic<CmsSiteEntityObject>(() =>
                {
                    // A context site must be available whenever this factory runs, because the
                    // returned expression reads its SiteGroupId and Id.
                    CmsSite contextSite = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextSite;
                    // && binds tighter than ||, so a row passes when it is global (no group and no
                    // site), group-wide for the context site's group (group matches, no site), or
                    // belongs to the context site itself. Example with a context site of Id 5 in
                    // group 2: rows with (group, site) of (null, null), (2, null) and (2, 5) pass,
                    // while (2, 7), (3, null) and (null, 5) are filtered out.
                    return p => p.SiteGroupId == null && p.SiteId == null
                                || p.SiteGroupId == contextSite.SiteGroupId && p.SiteId == null
                                || p.SiteGroupId == contextSite.SiteGroupId && p.SiteId == contextSite.Id;
                });
            // Static filter for every IDeletableEntity that keeps only rows whose IsDeleted is
            // false. It reads no context, so it is added with Add rather than AddDynamic.
            SlicerServiceFacade.Current.Add<IDeletableEntity>(p => !p.IsDeleted);
        }

        /// <summary>
        /// Registers a dedicated mapper class and binds the select-one, add, save and delete
        /// operations to stored procedures. FindAllSpName is left unset, and listing links for a
        /// type goes through the for-type command pair registered at the end.
        /// </summary>
        private static void SetCmsEntityMetaFieldLink(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsEntityMetaFieldLink, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsEntityMetaFieldLink))));
            locator.Register<ISqlEntityDataMapper<CmsEntityMetaFieldLink, int>>(
                new CmsEntityMetaFieldLinkDataMapper());
            SqlEntityDataRepository<CmsEntityMetaFieldLink, int> repository = SqlEntityDataRepositoryConfiguration<CmsEntityMetaFieldLink, int>.CreateRepository();
            // Each assignment binds one repository operation to a named stored procedure on the
            // connection chosen for CmsEntityMetaFieldLink.
            repository.AddSpName = "cms_sp_EntityMetaFieldLinkAdd";
            repository.UpdateSpName = "cms_sp_EntityMetaFieldLinkSave";
            repository.FindOneSpName = "cms_sp_EntityMetaFieldLinkSelectOne";
            repository.RemoveSpName = "cms_sp_EntityMetaFieldLinkDelete";
            locator.Register<IEntityDataRepository<CmsEntityMetaFieldLink, int>>(repository);
            // Each two-type Register call pairs a domain command type with the data command type
            // the locator hands out for it. The same pattern appears in most setup methods below.
            locator.Register(
                typeof(CmsEntityMetaFieldLinkForTypeCommand),
                typeof(CmsEntityMetaFieldLinkForTypeDataCommand));
        }

        /// <summary>
        /// Registers three entity types: CmsContentContainer, CmsContent and GenericCmsEntity. Each
        /// factory is built from dataConnectionResolver(typeof(CmsContent)), so all three share
        /// whatever connection string the resolver returns for content. The container gets a
        /// repository with no procedure names, content gets a fully named repository with
        /// site-scoped select-all, and GenericCmsEntity gets only a factory and deep mapper.
        /// </summary>
        private static void SetCmsContent(Func<Type, string> dataConnectionResolver)
        {
            SqlEntityDataRepository<CmsContent, int> cmsContentRepository;

            var locator = DependencyServiceLocator.Current;
            // The container's factory is keyed by the CmsContent type, not by CmsContentContainer,
            // so a resolver that routes content elsewhere moves containers along with it.
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsContentContainer, int>
                                 .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsContent))));
            locator.Register<IEntityDataRepository<CmsContentContainer, int>>(SqlEntityDataRepositoryConfiguration<CmsContentContainer, int>
                                 .CreateRepository());
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsContent, int>
                                 .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsContent))));
            locator.Register<ISqlEntityDataMapper<CmsContent, int>>(new CmsContentDataMapper());
            cmsContentRepository = SqlEntityDataRepositoryConfiguration<CmsContent, int>.CreateRepository();
            // Content has all five operations bound to procedures, including FindAll, which the
            // FindParameters hook below scopes to the context site.
            cmsContentRepository.FindOneSpName = "cms_sp_ContentSelectOne";
            cmsContentRepository.AddSpName = "cms_sp_Content_Add";
            cmsContentRepository.UpdateSpName = "cms_sp_Content_Save";
            cmsContentRepository.RemoveSpName = "cms_sp_Content_Delete";
            cmsContentRepository.FindAllSpName = "cms_sp_ContentSelectAll";
            // FindParameters chooses the parameter object for each stored-procedure call. When sp
            // equals FindAllSpName, compared case-insensitively, it returns an anonymous object
            // carrying the context site's SiteGroupId and Id. For any other name, or a null or
            // empty one, it returns defaultParams unchanged. Example: "CMS_SP_CONTENTSELECTALL"
            // matches and gets the site parameters, while "cms_sp_ContentSelectOne" keeps the
            // defaults.
            cmsContentRepository.FindParameters = (sp, defaultParams) =>
                                                      {
                                                          object specParams = null;
                                                          // ICmsContext is resolved and ContextSite read on
                                                          // every call, before the name is checked, including
                                                          // calls that end up returning defaultParams.
                                                          CmsSite site = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextSite;
                                                          if (!String.IsNullOrEmpty(sp))
                                                          {
                                                              // The lambda reads FindAllSpName from the repository
                                                              // when it runs, not when it is created, so changing
                                                              // the repository's FindAllSpName later also changes
                                                              // which call gets the site parameters.
                                                              if (sp.Equals(cmsContentRepository.FindAllSpName, StringComparison.OrdinalIgnoreCase))
                                                              {
                                                                  specParams = new { SiteGroupId = site.SiteGroupId, SiteId = site.Id };
                                                              }
                                                          }
                                                          // ?? returns defaultParams whenever no site-specific
                                                          // object was built, so only the select-all call has
                                                          // its parameters replaced.
                                                          return specParams ?? defaultParams;
                                                      };
            locator.Register<IEntityDataRepository<CmsContent, int>>(cmsContentRepository);
            locator.Register(
                typeof(CmsContentGetForContentTypeCommand),
                typeof(CmsContentGetForContentTypeDataCommand));
            // GenericCmsEntity also uses the content connection. It receives a factory and the
            // deep mapper here but no repository.
            locator.Register(SqlEntityDataRepositoryConfiguration<GenericCmsEntity, int>
                                 .CreateUnitOfWorkFactory(dataConnectionResolver(typeof (CmsContent))));
            locator.Register<ISqlEntityDataMapper<GenericCmsEntity, int>>(
                new CmsBaseSqlEntityDeepDataMapper<GenericCmsEntity, int>());
        }

        /// <summary>
        /// Uses a dedicated mapper and a repository with no stored-procedure names assigned.
        /// Annotations are read and saved per entity through the two command pairs registered
        /// below.
        /// </summary>
        private static void SetCmsEntityAnnotation(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsEntityAnnotation, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsEntityAnnotation))));
            locator.Register<ISqlEntityDataMapper<CmsEntityAnnotation, int>>(
                new CmsEntityAnnotationDataMapper());
            SqlEntityDataRepository<CmsEntityAnnotation, int> cmsEntityAnnotationRepository = SqlEntityDataRepositoryConfiguration<CmsEntityAnnotation, int>.CreateRepository();
            locator.Register<IEntityDataRepository<CmsEntityAnnotation, int>>(cmsEntityAnnotationRepository);
            locator.Register(
                typeof(CmsEntityAnnotationGetForEntityCommand),
                typeof(CmsEntityAnnotationGetForEntityDataCommand));
            locator.Register(
                typeof(CmsEntityAnnotationSaveForEntityCommand),
                typeof(CmsEntityAnnotationSaveForEntityDataCommand));
        }

        /// <summary>
        /// Registers only a factory and a mapper for page containers, with no repository or command
        /// pairs.
        /// </summary>
        private static void SetCmsPageContainer(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsPageContainer, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsPageContainer))));
            locator.Register<ISqlEntityDataMapper<CmsPageContainer, int>>(
                new CmsPageContainerDataMapper());
        }

        /// <summary>
        /// Same minimal setup as SetCmsPageContainer: a factory and a dedicated mapper for
        /// annotation containers, with no repository or commands.
        /// </summary>
        private static void SetCmsEntityAnnotationContainer(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsEntityAnnotationContainer, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsEntityAnnotationContainer))));
            locator.Register<ISqlEntityDataMapper<CmsEntityAnnotationContainer, int>>(
                new CmsEntityAnnotationContainerDataMapper());
        }

        /// <summary>
        /// Workflow history is only appended here: Add is the one operation given a procedure name,
        /// and no commands are paired.
        /// </summary>
        private static void SetCmsWorkflowHistory(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsWorkflowHistory, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsWorkflowHistory))));
            // No dedicated mapper class is used. CreateMapper builds one from the configuration,
            // given the three names Workflow, AssignedUser and AssignedUserGroup; other setup
            // methods that call CreateMapper pass their own lists.
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsWorkflowHistory, int>.CreateMapper("Workflow", "AssignedUser", "AssignedUserGroup"));
            SqlEntityDataRepository<CmsWorkflowHistory, int> repository = SqlEntityDataRepositoryConfiguration<CmsWorkflowHistory, int>.CreateRepository();
            repository.AddSpName = "cms_sp_WorkflowHistoryAdd";
            locator.Register<IEntityDataRepository<CmsWorkflowHistory, int>>(repository);
        }

        /// <summary>
        /// CmsWorkflow is the only entity in this file keyed by Guid instead of int. The
        /// unit-of-work factory, mapper, repository and repository interface must all use Guid so
        /// that their locator entries line up.
        /// </summary>
        private static void SetCmsWorkflow(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsWorkflow, Guid>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsWorkflow))));
            locator.Register<ISqlEntityDataMapper<CmsWorkflow, Guid>>(
                new CmsWorkflowDataMapper());
            SqlEntityDataRepository<CmsWorkflow, Guid> cmsSiteAdminMapRepository = SqlEntityDataRepositoryConfiguration<CmsWorkflow, Guid>.CreateRepository();
            cmsSiteAdminMapRepository.AddSpName = "cms_sp_WorkflowAdd";
            // Only add and select-one are bound to procedures; the select-one command pair below
            // gives a second way to read a workflow.
            cmsSiteAdminMapRepository.FindOneSpName = "cms_sp_WorkflowSelectOne";
            locator.Register<IEntityDataRepository<CmsWorkflow, Guid>>(cmsSiteAdminMapRepository);
            locator.Register(
                typeof(CmsWorkflowSelectOneCommand),
                typeof(CmsWorkflowSelectOneDataCommand));
        }

        /// <summary>
        /// Module mapping comes from CreateMapper with five names, and all four single-row
        /// operations are bound to procedures. Listing modules goes through the select-all command
        /// pair rather than a FindAll procedure.
        /// </summary>
        private static void SetCmsModule(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsModule, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsModule))));
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsModule, int>.CreateMapper("SiteGroup", "Site", "SiteCategory", "EntityMetaInformation", "Metas"));
            SqlEntityDataRepository<CmsModule, int> repository = SqlEntityDataRepositoryConfiguration<CmsModule, int>.CreateRepository();
            repository.FindOneSpName = "cms_sp_ModuleSelectOne";
            repository.AddSpName = "cms_sp_ModuleAdd";
            repository.UpdateSpName = "cms_sp_ModuleSave";
            repository.RemoveSpName = "cms_sp_ModuleDelete";
            locator.Register<IEntityDataRepository<CmsModule, int>>(repository);
            locator.Register(
                typeof(CmsModuleSelectAllCommand),
                typeof(CmsModuleSelectAllDataCommand));
        }

        /// <summary>
        /// Page controls get a dedicated mapper and all four single-row procedures. Five command
        /// pairs cover moving a control, adding one to a page, updating one, listing a page's
        /// controls and moving controls between template regions.
        /// </summary>
        private static void SetCmsPageControl(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsPageControl, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsPageControl))));
            locator.Register<ISqlEntityDataMapper<CmsPageControl, int>>(
                new CmsPageControlDataMapper());
            SqlEntityDataRepository<CmsPageControl, int> pageControlRepository = SqlEntityDataRepositoryConfiguration<CmsPageControl, int>.CreateRepository();
            pageControlRepository.AddSpName = "cms_sp_PageControlAdd";
            pageControlRepository.FindOneSpName = "cms_sp_PageControlSelectOne";
            pageControlRepository.UpdateSpName = "cms_sp_PageControlSave";
            pageControlRepository.RemoveSpName = "cms_sp_PageControlDelete";
            locator.Register<IEntityDataRepository<CmsPageControl, int>>(pageControlRepository);
            locator.Register(
                typeof(CmsPageControlMoveCommand),
                typeof(CmsPageControlMoveDataCommand));
            locator.Register(
                typeof(CmsPageAddControlCommand),
                typeof(CmsPageAddControlDataCommand));
            locator.Register(
                typeof(CmsUpdatePageControlCommand),
                typeof(CmsUpdatePageControlDataCommand));
            locator.Register(
                typeof(CmsPageControlsGetByPageIdCommand),
                typeof(CmsPageControlsGetByPageIdDataCommand));
            locator.Register(
                typeof(CmsPageControlsChangeTemplateRegionsCommand),
                typeof(CmsPageControlsChangeTemplateRegionsDataCommand));
        }

        /// <summary>
        /// The largest setup method, registering both CmsPage and CmsPageCounts. Pages get a
        /// dedicated mapper, all five procedures including FindAll, and command pairs for type
        /// resolution, front-end and preview loading, selection, moving, reallocation, saving,
        /// copying, revisions and workflow notes. The counts type gets its own factory, mapper and
        /// repository further down.
        /// </summary>
        private static void SetCmsPage(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsPage, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsPage))));
            locator.Register<ISqlEntityDataMapper<CmsPage, int>>(new CmsPageDataMapper());
            // The CmsPageCounts mapper is registered here, well before that type's unit-of-work
            // factory and repository near the end of the method, and it uses the plain
            // BaseSqlEntityDataMapper rather than a CMS mapper.
            locator.Register<ISqlEntityDataMapper<CmsPageCounts, int>>(new BaseSqlEntityDataMapper<CmsPageCounts, int>());
            SqlEntityDataRepository<CmsPage, int> pageRepository = SqlEntityDataRepositoryConfiguration<CmsPage, int>.CreateRepository();
            pageRepository.AddSpName = "cms_sp_PageAdd";
            pageRepository.UpdateSpName = "cms_sp_PageSave";
            pageRepository.RemoveSpName = "cms_sp_PageDelete";
            pageRepository.FindOneSpName = "cms_sp_PageSelectOne";
            // Unlike content and media, the page repository's FindAll procedure gets no
            // FindParameters hook in this method.
            pageRepository.FindAllSpName = "cms_sp_PageSelectAll";
            locator.Register<IEntityDataRepository<CmsPage, int>>(pageRepository);
            locator.Register(
                typeof(CmsPageTypeResolverCommand),
                typeof(CmsPageTypeResolverDataCommand));
            locator.Register(
                typeof(CmsPageFrontEndCommand),
                typeof(CmsPageFrontEndDataCommand));
            locator.Register(
                typeof(CmsPageSelectOneCommand),
                typeof(CmsPageSelectOneDataCommand));
            locator.Register(
                typeof(CmsPageSelectAllCommand),
                typeof(CmsPageSelectAllDataCommand));
            locator.Register(
                typeof(CmsPagePreviewCommand),
                typeof(CmsPagePreviewDataCommand));
            locator.Register(
                typeof(CmsPageReallocateCommand),
                typeof(CmsPageReallocateDataCommand));
            locator.Register(
                typeof(CmsPageMoveCommand),
                typeof(CmsPageMoveDataCommand));
            locator.Register(
                typeof(CmsPageSelectFamilyPagesCommand),
                typeof(CmsPageSelectFamilyPagesDataCommand));
            // The generic revision and workflow-note commands are closed over CmsPage here, so
            // these six pairs apply to pages only.
            locator.Register(
                typeof(CmsEntityGetAllRevisionsCommand<CmsPage>),
                typeof(CmsPageGetAllRevisionsCommand));
            locator.Register(
                typeof(CmsEntityGetAllWorkflowNotesCommand<CmsPage>),
                typeof(CmsPageGetAllWorkflowNotesDataCommand));
            locator.Register(
                typeof(CmsEntityGetDraftRevisionsCommand<CmsPage>),
                typeof(CmsPageGetDraftRevisionsDataCommand));
            locator.Register(
                typeof(CmsEntityRevisionUpdateCommand<CmsPage>),
                typeof(CmsPageRevisionUpdateDataCommand));
            locator.Register(
                typeof(CmsEntityGetActiveRevisionsCommand<CmsPage>),
                typeof(CmsPageGetActiveRevisionsDataCommand));
            locator.Register(
                typeof(CmsEntityGetApprovedRevisionsCommand<CmsPage>),
                typeof(CmsPageGetApprovedRevisionsDataCommand));
            locator.Register(
                typeof(CmsPageSaveCommand),
                typeof(CmsPageSaveDataCommand));
            locator.Register(
                typeof(CmsPageCopyCommand),
                typeof(CmsPageCopyDataCommand));
            // CmsPageCounts asks the resolver for its own connection string, keyed by
            // typeof(CmsPageCounts), and gets a repository with no procedure names. Counts are
            // fetched through the get-counts command pair that follows.
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsPageCounts, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsPageCounts))));
            locator.Register<IEntityDataRepository<CmsPageCounts, int>>(SqlEntityDataRepositoryConfiguration<CmsPageCounts, int>.CreateRepository());
            locator.Register(
                typeof(CmsPageGetCountsCommand),
                typeof(CmsPageGetCountsDataCommand));
            locator.Register(
                typeof(CmsPageSelectAllByPageKeyCommand),
                typeof(CmsPageSelectAllByPageKeyDataCommand));
            locator.Register(
                typeof (CmsPageSelectAllByTemplateIdCommand),
                typeof (CmsPageSelectAllByTemplateIdDataCommand));
        }

        /// <summary>
        /// Region mapping comes from CreateMapper with the names RegionControls, Template and
        /// HasControls. Only add and select-all are bound to procedures, and no commands are
        /// paired.
        /// </summary>
        private static void SetCmsTemplateRegion(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsTemplateRegion, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsTemplateRegion))));
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsTemplateRegion, int>.CreateMapper("RegionControls", "Template", "HasControls"));
            SqlEntityDataRepository<CmsTemplateRegion, int> templateRegionRepository = SqlEntityDataRepositoryConfiguration<CmsTemplateRegion, int>.CreateRepository();
            templateRegionRepository.AddSpName = "cms_sp_TemplateRegionAdd";
            templateRegionRepository.FindAllSpName = "cms_sp_TemplateRegionSelectAll";
            locator.Register<IEntityDataRepository<CmsTemplateRegion, int>>(templateRegionRepository);
        }

        /// <summary>
        /// Templates use a dedicated mapper and four single-row procedures. Listing and single
        /// selection also go through the two command pairs registered below.
        /// </summary>
        private static void SetCmsTemplate(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsTemplate, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsTemplate))));
            locator.Register<ISqlEntityDataMapper<CmsTemplate, int>>(
                new CmsTemplateDataMapper());
            SqlEntityDataRepository<CmsTemplate, int> templateRepository = SqlEntityDataRepositoryConfiguration<CmsTemplate, int>.CreateRepository();
            templateRepository.AddSpName = "cms_sp_TemplateAdd";
            templateRepository.RemoveSpName = "cms_sp_TemplateDelete";
            templateRepository.UpdateSpName = "cms_sp_TemplateSave";
            templateRepository.FindOneSpName  = "cms_sp_TemplateSelectOne";
            locator.Register<IEntityDataRepository<CmsTemplate, int>>(templateRepository);
            locator.Register(
                typeof(CmsTemplateSelectAllCommand),
                typeof(CmsTemplateSelectAllDataCommand));
            locator.Register(
                typeof(CmsTemplateSelectOneCommand),
                typeof(CmsTemplateSelectOneDataCommand));
        }

        /// <summary>
        /// No mapper is registered here for dashboards, and select-all is the only procedure named.
        /// Per-user selection goes through the command pair.
        /// </summary>
        private static void SetCmsDashboard(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsDashboard, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsDashboard))));
            SqlEntityDataRepository<CmsDashboard, int> repository = SqlEntityDataRepositoryConfiguration<CmsDashboard, int>.CreateRepository();
            repository.FindAllSpName = "cms_sp_DashboardSelectAll";
            locator.Register<IEntityDataRepository<CmsDashboard, int>>(repository);
            locator.Register(
                typeof(CmsDashboardSelectForUserCommand),
                typeof(CmsDashboardSelectForUserDataCommand));
        }

        /// <summary>
        /// Content types use the mixed repository from CreateMixedRepository with only RemoveSpName
        /// overridden. Deletion is also exposed through its own command pair.
        /// </summary>
        private static void SetCmsContentType(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsContentType, int>
                                 .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsContentType))));
            locator.Register<ISqlEntityDataMapper<CmsContentType, int>>(
                new CmsBaseSqlEntityDeepDataMapper<CmsContentType, int>());
            DynamicSqlEntityDataRepository<CmsContentType, int> repository = SqlEntityDataRepositoryConfiguration<CmsContentType, int>.CreateMixedRepository();
            repository.RemoveSpName = "cms_sp_ContentTypeDelete";
            locator.Register<IEntityDataRepository<CmsContentType, int>>(repository);
            locator.Register(
                typeof(CmsContentTypeDeleteCommand),
                typeof(CmsContentTypeDeleteDataCommand));
        }

        /// <summary>
        /// Follows the same shape as SetCmsContent: a dedicated mapper, all five procedures, and a
        /// FindParameters hook that scopes only the select-all call to the context site.
        /// </summary>
        private static void SetCmsMediaContent(Func<Type, string> dataConnectionResolver)
        {
            SqlEntityDataRepository<CmsMediaContent, int> cmsMediaContentRepository;

            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsMediaContent, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsMediaContent))));
            locator.Register<ISqlEntityDataMapper<CmsMediaContent, int>>(new CmsMediaContentDataMapper());
            cmsMediaContentRepository = SqlEntityDataRepositoryConfiguration<CmsMediaContent, int>.CreateRepository();
            cmsMediaContentRepository.FindAllSpName = "cms_sp_MediaContentSelectAll";
            cmsMediaContentRepository.AddSpName = "cms_sp_MediaContentAdd";
            cmsMediaContentRepository.UpdateSpName = "cms_sp_MediaContentSave";
            cmsMediaContentRepository.RemoveSpName = "cms_sp_MediaContentDelete";
            cmsMediaContentRepository.FindOneSpName = "cms_sp_MediaContentSelectOne";
            // Same rule as the content hook, keyed to this repository's FindAllSpName. Example: a
            // call naming "cms_sp_MediaContentSelectAll" gets the context site's SiteGroupId and
            // Id, while the select-one call keeps defaultParams.
            cmsMediaContentRepository.FindParameters = (sp, defaultParams) =>
                                                                  {
                                                                      object specParams = null;
                                                                      CmsSite site = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextSite;
                                                                      if (!String.IsNullOrEmpty(sp))
                                                                      {
                                                                          if (sp.Equals(cmsMediaContentRepository.FindAllSpName, StringComparison.OrdinalIgnoreCase))
                                                                          {
                                                                              specParams = new { SiteGroupId = site.SiteGroupId, SiteId = site.Id };
                                                                          }
                                                                      }
                                                                      return specParams ?? defaultParams;
                                                                  };
            locator.Register<IEntityDataRepository<CmsMediaContent, int>>(cmsMediaContentRepository);
            locator.Register(
                typeof(CmsMediaContentCreateCommand),
                typeof(CmsMediaContentCreateDataCommand));
            locator.Register(
                typeof(CmsMediaContentFindByKeywordsCommand),
                typeof(CmsMediaContentFindByKeywordsDataCommand));
        }

        /// <summary>
        /// The media repository binds only add, save and delete. Selecting one item or all items
        /// goes through the two command pairs registered below.
        /// </summary>
        private static void SetCmsMedia(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsMedia, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsMedia))));
            locator.Register<ISqlEntityDataMapper<CmsMedia, int>>(
                new CmsMediaDataMapper());
            SqlEntityDataRepository<CmsMedia, int> cmsMediaRepository = SqlEntityDataRepositoryConfiguration<CmsMedia, int>.CreateRepository();
            cmsMediaRepository.AddSpName = "cms_sp_MediaAdd";
            cmsMediaRepository.UpdateSpName = "cms_sp_MediaSave";
            cmsMediaRepository.RemoveSpName = "cms_sp_MediaDelete";
            locator.Register<IEntityDataRepository<CmsMedia, int>>(cmsMediaRepository);
            locator.Register(
                typeof(CmsMediaSelectOneCommand),
                typeof(CmsMediaSelectOneDataCommand));
            locator.Register(
                typeof(CmsMediaSelectAllCommand),
                typeof(CmsMediaSelectAllDataCommand));
        }

        /// <summary>
        /// Media files reuse the site-scoped FindParameters pattern for their select-all procedure.
        /// There is no FindOneSpName, and single selection, selection by folder ids and removal by
        /// ids go through command pairs.
        /// </summary>
        private static void SetCmsMediaFile(Func<Type, string> dataConnectionResolver)
        {
            SqlEntityDataRepository<CmsMediaFile, int> cmsMediaFileRepository;

            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsMediaFile, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsMediaFile))));
            locator.Register<ISqlEntityDataMapper<CmsMediaFile, int>>(new CmsMediaFileDataMapper());
            cmsMediaFileRepository = SqlEntityDataRepositoryConfiguration<CmsMediaFile, int>.CreateRepository();
            cmsMediaFileRepository.AddSpName = "cms_sp_MediaFileAdd";
            cmsMediaFileRepository.UpdateSpName = "cms_sp_MediaFileSave";
            cmsMediaFileRepository.FindAllSpName = "cms_sp_MediaFileSelectAll";
            cmsMediaFileRepository.RemoveSpName = "cms_sp_MediaFileDelete";
            // For an sp matching FindAllSpName, compared case-insensitively, the parameters become
            // the context site's SiteGroupId and Id; every other call keeps defaultParams.
            cmsMediaFileRepository.FindParameters = (sp, defaultParams) =>
                                                           {
                                                               object specParams = null;
                                                               CmsSite site = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextSite;
                                                               if (!String.IsNullOrEmpty(sp))
                                                               {
                                                                   if (sp.Equals(cmsMediaFileRepository.FindAllSpName, StringComparison.OrdinalIgnoreCase))
                                                                   {
                                                                       specParams = new { SiteGroupId = site.SiteGroupId, SiteId = site.Id };
                                                                   }
                                                               }
                                                               return specParams ?? defaultParams;
                                                           };
            locator.Register<IEntityDataRepository<CmsMediaFile, int>>(cmsMediaFileRepository);
            locator.Register(
                typeof(CmsMediaFileSelectOneCommand),
                typeof(CmsMediaFileSelectOneDataCommand));
            locator.Register(
                typeof(CmsMediaFileSelectByFolderIdsCommand),
                typeof(CmsMediaFileSelectByFolderIdsDataCommand));
            locator.Register(
                typeof(CmsMediaFileRemoveByIdsCommand),
                typeof(CmsMediaFileRemoveByIdsDataCommand));

        }

        /// <summary>
        /// Links between media content and files are only added here: Add is the one procedure
        /// named. The mapper comes from CreateMapper with the names MediaContent and MediaFile.
        /// </summary>
        private static void SetCmsMediaContentFileLink(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsMediaContentFileLink, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsMediaContentFileLink))));
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsMediaContentFileLink, int>.CreateMapper("MediaContent", "MediaFile"));
            SqlEntityDataRepository<CmsMediaContentFileLink, int> repository = SqlEntityDataRepositoryConfiguration<CmsMediaContentFileLink, int>.CreateRepository();
            repository.AddSpName = "cms_sp_MediaContentFileLinkAdd";
            locator.Register<IEntityDataRepository<CmsMediaContentFileLink, int>>(repository);
        }

        /// <summary>
        /// No mapper is registered here for tags. All five operations are bound to procedures.
        /// </summary>
        private static void SetCmsMediaContentTag(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsMediaContentTag, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsMediaContentTag))));
            SqlEntityDataRepository<CmsMediaContentTag, int> repository = SqlEntityDataRepositoryConfiguration<CmsMediaContentTag, int>.CreateRepository();
            repository.AddSpName = "cms_sp_MediaContentTagAdd";
            repository.UpdateSpName = "cms_sp_MediaContentTagSave";
            repository.RemoveSpName = "cms_sp_MediaContentTagDelete";
            repository.FindOneSpName = "cms_sp_MediaContentTagSelectOne";
            repository.FindAllSpName = "cms_sp_MediaContentTagSelectAll";
            locator.Register<IEntityDataRepository<CmsMediaContentTag, int>>(repository);
        }

        /// <summary>
        /// Registers a repository for MIME types with no mapper here, and one command pair that
        /// looks up MIME types for a content type.
        /// </summary>
        private static void SetCmsMimetype(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsMimeType, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsMimeType))));
            SqlEntityDataRepository<CmsMimeType, int> repository = SqlEntityDataRepositoryConfiguration<CmsMimeType, int>.CreateRepository();
            // The repository is registered before its procedure names are assigned; the
            // assignments after this line are made on the same repository variable.
            locator.Register<IEntityDataRepository<CmsMimeType, int>>(repository);
            repository.AddSpName = "cms_sp_MimeTypeAdd";
            repository.FindAllSpName = "cms_sp_MimeTypeSelectAll";
            locator.Register(
                typeof(CmsMimeTypeGetForContentTypeCommand),
                typeof(CmsMimeTypeGetForContentTypeDataCommand));
        }

        /// <summary>
        /// Meta information has a dedicated mapper and a repository with no procedure names. Reads
        /// go through the get-information command pair.
        /// </summary>
        private static void SetCmsEntityMetaInformation(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsEntityMetaInformation, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsEntityMetaInformation))));
            locator.Register<ISqlEntityDataMapper<CmsEntityMetaInformation, int>>(
                new CmsEntityMetaInformationDataMapper());
            locator.Register<IEntityDataRepository<CmsEntityMetaInformation, int>>(SqlEntityDataRepositoryConfiguration<CmsEntityMetaInformation, int>.CreateRepository());
            locator.Register(
                typeof(CmsEntityMetaGetInformationCommand),
                typeof(CmsEntityMetaGetInformationDataCommand));
        }

        /// <summary>
        /// Entity metas use CreateMapper with the names EntityMetaFieldLink, IsDefault and
        /// MetaFieldName, and bind add, save and delete. No select procedure is named here.
        /// </summary>
        private static void SetCmsEntityMeta(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsEntityMeta, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsEntityMeta))));
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsEntityMeta, int>.CreateMapper("EntityMetaFieldLink", "IsDefault", "MetaFieldName"));
            SqlEntityDataRepository<CmsEntityMeta, int> repository = SqlEntityDataRepositoryConfiguration<CmsEntityMeta, int>.CreateRepository();
            repository.AddSpName = "cms_sp_EntityMetaAdd";
            repository.UpdateSpName = "cms_sp_EntityMetaSave";
            repository.RemoveSpName = "cms_sp_EntityMetaDelete";
            locator.Register<IEntityDataRepository<CmsEntityMeta, int>>(repository);
        }

        /// <summary>
        /// Meta fields are mapped by CmsEntityPropertyDataMapper. The repository binds add,
        /// select-all, select-one and save, with no delete procedure. The command pairs look up a
        /// field by name and entity type and create one.
        /// </summary>
        private static void SetCmsEntityMetaField(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsEntityMetaField, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsEntityMetaField))));
            locator.Register<ISqlEntityDataMapper<CmsEntityMetaField, int>>(
                new CmsEntityPropertyDataMapper());
            SqlEntityDataRepository<CmsEntityMetaField, int> repository = SqlEntityDataRepositoryConfiguration<CmsEntityMetaField, int>.CreateRepository();
            repository.AddSpName = "cms_sp_EntityMetaFieldAdd";
            repository.FindAllSpName = "cms_sp_EntityMetaFieldSelectAll";
            repository.FindOneSpName = "cms_sp_EntityMetaFieldSelectOne";
            repository.UpdateSpName = "cms_sp_EntityMetaFieldSave";
            locator.Register<IEntityDataRepository<CmsEntityMetaField, int>>(repository);
            locator.Register(
                typeof(CmsMetaFieldGetByNameAndEntityTypeCommand),
                typeof(CmsMetaFieldGetByNameAndEntityTypeDataCommand));
            locator.Register(
                typeof(CmsEntityPropertyCreateCommand),
                typeof(CmsEntityPropertyCreateDataCommand));
        }

        /// <summary>
        /// User information gets a factory and a repository with no procedure names and no mapper
        /// registered here. Creating or updating a user is paired with a data command that also
        /// assigns groups, and group assignment also has its own pair.
        /// </summary>
        private static void SetCmsUserInformation(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsUserInformation, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsUserInformation))));
            locator.Register<IEntityDataRepository<CmsUserInformation, int>>(SqlEntityDataRepositoryConfiguration<CmsUserInformation, int>.CreateRepository());
            locator.Register(
                typeof(CmsUserGetInformationCommand),
                typeof(CmsUserGetInformationDataCommand));
            locator.Register(
                typeof(CmsUserInformationForManagementCommand),
                typeof(CmsUserInformationForManagementDataCommand));
            locator.Register(
                typeof(CmsCreateUpdateUserCommand),
                typeof(CmsCreateUpdateUserAndAssignGroupsDataCommand));
            locator.Register(
                typeof(CmsUserAssignToGroupsCommand),
                typeof(CmsUserAssignToGroupsDataCommand));
        }

        /// <summary>
        /// Users get no mapper here, and only delete and select-all are bound to procedures.
        /// Lookups by user group and by email go through command pairs.
        /// </summary>
        private static void SetCmsUser(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsUser, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsUser))));
            SqlEntityDataRepository<CmsUser, int> repository = SqlEntityDataRepositoryConfiguration<CmsUser, int>.CreateRepository();
            repository.RemoveSpName = "cms_sp_UserDelete";
            repository.FindAllSpName = "cms_sp_UserSelectAll";
            locator.Register<IEntityDataRepository<CmsUser, int>>(repository);
            locator.Register(
                typeof(CmsUserGetByUserGroupCommand),
                typeof(CmsUserGetByUserGroupDataCommand));
            locator.Register(
                typeof(CmsUserGetByEmailCommand),
                typeof(CmsUserGetByEmailDataCommand));
        }

        /// <summary>
        /// The group mapper is constructed directly with the names SiteGroup, Site and
        /// SiteCategory, and all five operations are bound to procedures.
        /// </summary>
        private static void SetCmsUserGroup(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsUserGroup, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsUserGroup))));
            locator.Register<ISqlEntityDataMapper<CmsUserGroup, int>>(
                new CmsUserGroupDataMapper(new[] { "SiteGroup", "Site", "SiteCategory" }));
            SqlEntityDataRepository<CmsUserGroup, int> repository = SqlEntityDataRepositoryConfiguration<CmsUserGroup, int>.CreateRepository();
            repository.FindOneSpName = "cms_sp_UserGroupSelectOne";
            repository.FindAllSpName = "cms_sp_UserGroupSelectAll";
            repository.AddSpName = "cms_sp_UserGroupAdd";
            repository.UpdateSpName = "cms_sp_UserGroupSave";
            repository.RemoveSpName = "cms_sp_UserGroupDelete";
            locator.Register<IEntityDataRepository<CmsUserGroup, int>>(repository);
        }

        /// <summary>
        /// Sites use CreateMapper with the names SiteGroup and EntityMetaInformation and bind
        /// select-all, select-one, save and add, with no delete procedure. Sites are also selected
        /// per user and per hostname through command pairs.
        /// </summary>
        private static void SetCmsSite(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsSite, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsSite))));
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsSite, int>.CreateMapper("SiteGroup", "EntityMetaInformation"));
            SqlEntityDataRepository<CmsSite, int> repository = SqlEntityDataRepositoryConfiguration<CmsSite, int>.CreateRepository();
            repository.FindAllSpName = "cms_sp_SiteSelectAll";
            repository.FindOneSpName = "cms_sp_SiteSelectOne";
            repository.UpdateSpName = "cms_sp_SiteSave";
            repository.AddSpName = "cms_sp_SiteAdd";
            locator.Register<IEntityDataRepository<CmsSite, int>>(repository);
            locator.Register(
                typeof(CmsSiteSelectForUserCommand),
                typeof(CmsSiteSelectForUserDataCommand));
            locator.Register(
                typeof(CmsSiteSelectForHostnameCommand),
                typeof(CmsSiteSelectForHostnameDataCommand));
        }

        /// <summary>
        /// Domains use CreateMapper with the names Site and EntityMetaInformation and bind
        /// select-all, select-one, add and delete, with no save procedure. Domains for a site are
        /// fetched through the get-by-site-id pair.
        /// </summary>
        private static void SetCmsDomain(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsDomain, int>.CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsDomain))));
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsDomain, int>.CreateMapper("Site", "EntityMetaInformation"));
            SqlEntityDataRepository<CmsDomain, int> repository = SqlEntityDataRepositoryConfiguration<CmsDomain, int>.CreateRepository();
            repository.FindAllSpName = "cms_sp_DomainSelectAll";
            repository.FindOneSpName = "cms_sp_DomainSelectOne";
            repository.AddSpName = "cms_sp_DomainAdd";
            repository.RemoveSpName = "cms_sp_DomainDelete";
            locator.Register<IEntityDataRepository<CmsDomain, int>>(repository);
            locator.Register(
                typeof(CmsDomainGetBySiteIdCommand),
                typeof(CmsDomainGetBySiteIdDataCommand));
        }

        /// <summary>
        /// Site groups are read-only in this setup: only select-one and select-all are named, with
        /// no mapper and no commands.
        /// </summary>
        private static void SetCmsSiteGroup(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsSiteGroup, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsSiteGroup))));
            SqlEntityDataRepository<CmsSiteGroup, int> repository = SqlEntityDataRepositoryConfiguration<CmsSiteGroup, int>.CreateRepository();
            repository.FindOneSpName = "cms_sp_SiteGroupSelectOne";
            repository.FindAllSpName = "cms_sp_SiteGroupSelectAll";
            locator.Register<IEntityDataRepository<CmsSiteGroup, int>>(repository);
        }

        /// <summary>
        /// Runs first in Register. The mapper comes from CreateMapper with the names Level and
        /// HasChildren. All five operations are bound to procedures, with add named "Create" rather
        /// than "Add", and per-user selection goes through a command pair.
        /// </summary>
        private static void SetCmsSiteAdminMap(Func<Type, string> dataConnectionResolver)
        {
            var locator = DependencyServiceLocator.Current;
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsSiteAdminMap, int>
                .CreateUnitOfWorkFactory(dataConnectionResolver(typeof(CmsSiteAdminMap))));
            locator.Register(SqlEntityDataRepositoryConfiguration<CmsSiteAdminMap, int>.CreateMapper("Level", "HasChildren"));
            SqlEntityDataRepository<CmsSiteAdminMap, int> repository = SqlEntityDataRepositoryConfiguration<CmsSiteAdminMap, int>.CreateRepository();
            repository.FindAllSpName = "cms_sp_SiteAdminMapSelectAll";
            repository.FindOneSpName = "cms_sp_SiteAdminMapSelectOne";
            repository.AddSpName = "cms_sp_SiteAdminMapCreate";
            repository.UpdateSpName = "cms_sp_SiteAdminMapSave";
            repository.RemoveSpName = "cms_sp_SiteAdminMapDelete";
            locator.Register<IEntityDataRepository<CmsSiteAdminMap, int>>(repository);
            locator.Register(
                typeof(CmsSiteAdminMapSelectForUserCommand),
                typeof(CmsSiteAdminMapSelectForUserDataCommand));
        }
    }
}
