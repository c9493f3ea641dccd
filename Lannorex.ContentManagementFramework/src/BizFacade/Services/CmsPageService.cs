/*
 * Builds one data-access command per CMS page operation and runs it through the inherited Find,
 * FindOne and Execute members. Each method resolves a fresh command from DependencyServiceLocator
 * and fills a parameter object. Most lookups then stamp that parameter with site context, and
 * often the administration-area flag, through the mediators before ConfigureCommand is called.
 * Reads cover lookups by id, public id, key, url and template, revision lists, and parent or child
 * chains; GetFamilyPages also links adjacent pages as siblings. Writes validate and track the page
 * before executing (Save) or track the copy parameter (Copy), while MovePage and ReparentPage
 * execute with no context stamping.
 */
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Commands;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.BizFacade.Services
{
    /// <summary>
    /// Сервис для страниц CMS.
    /// </summary>
    [ComVisible(false)]
    public class CmsPageService : CmsEntityRevisionService<CmsPage>
    {
        /// <summary>
        /// Корневая страница.
        /// </summary>
        [ComVisible(false)]
        public virtual CmsPage RootPage
        {
            // Asks InnerFindAll for level 1 only, so the root is the first page of that level in
            // the order the command returns, under the current site and area.
            get
            {
                var list = InnerFindAll(1);
                // Gives null when no level 1 page exists; when several do, the others are ignored.
                return list.Any() ? list.FirstOrDefault() : null;
            }
        }

        /// <summary>
        /// Найти страницу по id.
        /// </summary>
        /// <param name="id">id страницы.</param>
        [ComVisible(false)]
        public override CmsPage FindOne(int id)
        {
            // A new command instance is resolved on every call, so no command state is shared
            // between lookups on this service.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSelectOneCommand>();
            var parameter = new CmsPageSelectAllCommandParameter { Id = id };

            // Site and area context are applied to the parameter before ConfigureCommand, in the
            // same order as the other stamped lookups here.
            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            AdministrationAreaMediator.SetAreaFlag(parameter);
            command.ConfigureCommand(parameter);

            // This is the inherited FindOne overload that takes a command, not a recursive call to
            // FindOne(int).
            return FindOne(command);
        }

        /// <summary>
        /// Найти страницу по постоянному id.
        /// </summary>
        /// <param name="publicPageId">постоянный id страницы.</param>
        [ComVisible(false)]
        public virtual CmsPage FindByPublicId(int publicPageId)
        {
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSelectOneCommand>();
            // Both Id and PublicPageId get the same value; for 42 the parameter carries Id = 42
            // and PublicPageId = 42, and the command decides which it matches on.
            var parameter = new CmsPageSelectAllCommandParameter
                {
                    Id = publicPageId,
                    PublicPageId = publicPageId
                };

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            AdministrationAreaMediator.SetAreaFlag(parameter);
            command.ConfigureCommand(parameter);

            return FindOne(command);
        }

        /// <summary>
        /// Найти страницу по ключу страницы.
        /// </summary>
        /// <param name="pageKey">ключ страницы.</param>
        [ComVisible(false)]
        public virtual CmsPage FindByPageKey(string pageKey)
        {
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSelectOneCommand>();
            // Only PageKey is set, leaving Id at its default, so the match rests on the key alone.
            var parameter = new CmsPageSelectAllCommandParameter { PageKey = pageKey };

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            AdministrationAreaMediator.SetAreaFlag(parameter);
            command.ConfigureCommand(parameter);

            return FindOne(command);
        }

        /// <summary>
        /// Получить страницы по ключу страницы.
        /// </summary>
        /// <param name="pageKey">ключ страницы.</param>
        [ComVisible(false)]
        public virtual IEnumerable<CmsPage> GetPagesByPageKey(string pageKey)
        {
            // Unlike FindByPageKey, this returns every page matching the key through Find rather
            // than a single page.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSelectAllByPageKeyCommand>();
            var parameter = new CmsPageSelectAllByPageKeyCommandParameter { PageKey = pageKey };

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            AdministrationAreaMediator.SetAreaFlag(parameter);
            command.ConfigureCommand(parameter);

            return Find(command);
        }         

        /// <summary>
        /// Найти все страницы.
        /// </summary>
        [ComVisible(false)]
        public override IEnumerable<CmsPage> FindAll()
        {
            // Calls InnerFindAll with no level, so no PageLevel filter is set and only site and
            // area narrow the result.
            return InnerFindAll();
        }

        /// <summary>
        /// Cписок маршрутов страниц.
        /// </summary>
        [ComVisible(false)]
        public virtual IEnumerable<CmsPage> GetPageRoutes()
        {
            // The parameter is left empty and neither mediator is applied, so the route list is
            // not narrowed by site or area here.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageTypeResolverCommand>();
            var parameter = new CmsPageTypeResolverCommandParameter();
            command.ConfigureCommand(parameter);

            return Find(command);
        }

        /// <summary>
        /// Получить родительские страницы по id страницы. 
        /// </summary>
        /// <param name="pageId">id страницы.</param>
        /// <param name="includeStartPage">Включить в выборку стартовую страницу.</param>
        [ComVisible(false)]
        public virtual IEnumerable<CmsPage> GetParentsPages(int pageId, bool includeStartPage = false)
        {
            // Passing true selects the parent direction; no level offset is passed for parents.
            return GetFamilyPages(pageId, true, includeStartPage, null);
        }

        /// <summary>
        /// Получить дочерние страницы по id страницы. 
        /// </summary>
        /// <param name="pageId">id страницы.</param>
        /// <param name="includeStartPage">Включить в выборку стартовую страницу.</param>
        /// <param name="plusLevel">Смещение уровня страницы.</param>
        [ComVisible(false)]
        public virtual IEnumerable<CmsPage> GetChildPages(int pageId, bool includeStartPage = false, int? plusLevel = null)
        {
            // Passing false selects children, and plusLevel goes to the command unchanged,
            // including null.
            return GetFamilyPages(pageId, false, includeStartPage, plusLevel);
        }

        /// <summary>
        /// Получить страницу по url.
        /// </summary>
        /// <param name="url">url страницы.</param>
        [ComVisible(false)]
        public virtual CmsPage GetPageByUrl(string url)
        {
            // Rejects an empty url before any command is built.
            Guard.ArgumentNotEmpty(url, "url");

            var command = DependencyServiceLocator.Current.GetInstance<CmsPageFrontEndCommand>();
            var parameter = new CmsPageFrontEndCommandParameter() { PageUrl = url };

            // Only site context is applied here; the administration-area flag is not set for
            // front-end url lookups.
            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            command.ConfigureCommand(parameter);

            return FindOne(command);
        }

        /// <summary>
        /// Просмотр страницы, по ее id.
        /// </summary>
        /// <param name="pageId">id страницы.</param>
        /// <returns>Черновой вариант  страницы.</returns>
        [ComVisible(false)]
        public virtual CmsPage PreviewPage(int pageId)
        {
            // Only site context is applied, with no area flag; the command decides which draft
            // version comes back.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPagePreviewCommand>();
            var parameter = new CmsPagePreviewCommandParameter { Id = pageId };

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            command.ConfigureCommand(parameter);

            var page = FindOne(command);
            return page;
        }

        /// <summary>
        /// Передвинуть страницу type = SORT.
        /// </summary>
        /// <param name="pageId">id страницы.</param>
        /// <param name="moveToPageId">id страницы, перед которой нужно переместить.</param>
        [ComVisible(false)]
        public virtual void MovePage(int pageId, int moveToPageId)
        {
            // No site, area or tracking context is applied; the move runs as soon as Execute is
            // called.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageMoveCommand>();
            var parameter = new CmsPageMoveCommandParameter
                {
                    PageId = pageId,
                    MoveToPageId = moveToPageId
                };

            command.ConfigureCommand(parameter);
            Execute(command);
        }

        /// <summary>
        /// Перенести страницу к новой родительской странице.
        /// </summary>
        /// <param name="pageId">id страницы.</param>
        /// <param name="newParentPageId">id новой родительской страницы.</param>
        [ComVisible(false)]
        public virtual void ReparentPage(int pageId, int newParentPageId)
        {
            // Uses the move parameter type with the reallocate command; here MoveToPageId carries
            // the new parent id instead of a sibling to place before.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageReallocateCommand>();
            var parameter = new CmsPageMoveCommandParameter
            {
                PageId = pageId,
                MoveToPageId = newParentPageId
            };

            command.ConfigureCommand(parameter);
            Execute(command);
        }


        /// <summary>
        /// Получить ревизии страницы.
        /// </summary>
        /// <param name="currentPage">Страница по которой будут искаться все ревизии.</param>
        [ComVisible(false)]
        public override IEnumerable<CmsPage> FindAllRevisions(CmsPage currentPage)
        {
            // Checked before currentPage.Id is read, so a null page fails here rather than inside
            // parameter setup.
            Guard.ArgumentNotNull(currentPage, "currentPage");
            var command = DependencyServiceLocator.Current.GetInstance<CmsEntityGetAllRevisionsCommand<CmsPage>>();
            var parameter = new CmsEntityWorkflowRevisionsCommandParameter { Id = currentPage.Id };

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            command.ConfigureCommand(parameter);

            return Find(command);
        }

        /// <summary>
        /// Получить черновые ревизии страницы.
        /// </summary>
        /// <param name="siteAwareCategory">Категория, определяющая как сущность отнести к сайту.</param>
        [ComVisible(false)]
        public override IEnumerable<CmsPage> FindAllDraftRevisions(SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site)
        {
            // No entity id is set, so drafts are gathered across pages; the site context comes
            // from the category (Site by default), and no area flag is applied.
            var command = DependencyServiceLocator.Current.GetInstance<CmsEntityGetDraftRevisionsCommand<CmsPage>>();
            var parameter = new CmsEntityWorkflowRevisionsCommandParameter();

            SiteAwareEntityObjectMediator.SetSiteEntityByCategory(parameter, siteAwareCategory);
            command.ConfigureCommand(parameter);

            return Find(command);
        }

        /// <summary>
        /// Выполнить переход workflow, для сущности.
        /// </summary>
        /// <param name="entity">Сущность workflow.</param>
        /// <param name="notes">Заметки по переходу.</param>
        /// <param name="transitionId">id пехехода.</param>
        /// <param name="assignedUserId">id присвоенного юзера.</param>
        [ComVisible(false)]
        public override void ProcessWorkflow(CmsPage entity, string notes, int transitionId = 0, int? assignedUserId = null)
        {
            // Forwards every argument unchanged to the base implementation.
            base.ProcessWorkflow(entity, notes, transitionId, assignedUserId);
        }

        /// <summary>
        /// Получить ревизии страницы со статусом Active.
        /// </summary>
        /// <param name="siteAwareCategory">Категория, определяющая как сущность отнести к сайту.</param>
        [ComVisible(false)]
        public override IEnumerable<CmsPage> FindAllActiveRevisions(SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site)
        {
            // Same shape as the draft lookup, with only the command type selecting Active
            // revisions.
            var command = DependencyServiceLocator.Current.GetInstance<CmsEntityGetActiveRevisionsCommand<CmsPage>>();
            var parameter = new CmsEntityWorkflowRevisionsCommandParameter();

            SiteAwareEntityObjectMediator.SetSiteEntityByCategory(parameter, siteAwareCategory);
            command.ConfigureCommand(parameter);

            return Find(command);
        }
         
        /// <summary>
        /// Получить ревизии страницы со статусом Approved.
        /// </summary>
        /// <param name="siteAwareCategory">Категория, определяющая как сущность отнести к сайту.</param>
        [ComVisible(false)]
        public override IEnumerable<CmsPage> FindAllApprovedRevisions(SiteAwareCategory siteAwareCategory = SiteAwareCategory.Site)
        {
            // Same shape again; the command type selects Approved revisions.
            var command = DependencyServiceLocator.Current.GetInstance<CmsEntityGetApprovedRevisionsCommand<CmsPage>>();
            var parameter = new CmsEntityWorkflowRevisionsCommandParameter();

            SiteAwareEntityObjectMediator.SetSiteEntityByCategory(parameter, siteAwareCategory);
            command.ConfigureCommand(parameter);

            return Find(command);
        }

		/// <summary>Получение актуальной ревизии</summary>
		[ComVisible(false)]
		public override CmsPage GetCurrentRevision(int entityId)
		{
			// The current revision is whatever FindOne(int) returns under the present site and
			// area context.
			return FindOne(entityId);
		}

        /// <summary>
        /// Сохранить страницу.
        /// </summary>
        /// <param name="entityObject">Cохраняемая страница.</param>
        [ComVisible(false)]
        public override void Save(CmsPage entityObject)
        {
            // Validation runs first, with the Update action type for every save, before the page
            // is tracked or any command is configured.
            base.Validate(entityObject, Lannorex.DomainFramework.ValidationService.ValidationActionType.Update);
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSaveCommand>();

            // Tracking is applied to the page object itself, whereas Copy tracks the command
            // parameter.
            TrackingEntityObjectMediator.TrackEntity(entityObject);
            var parameter = new CmsPageSaveCommandParameter { Page = entityObject };
            command.ConfigureCommand(parameter);

            Execute(command);
        }

        /// <summary>
        /// Копировать страницу.
        /// </summary>
        /// <param name="entityId">Id копируемой страницы.</param>
        [ComVisible(false)]
        public virtual CmsPage Copy(int entityId)
        {
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageCopyCommand>();
            var parameter = new CmsPageCopyCommandParameter { PageId = entityId };
         
            // Tracking stamps the copy parameter rather than a page, since no page object exists
            // yet.
            TrackingEntityObjectMediator.TrackEntity(parameter);
            command.ConfigureCommand(parameter);

            // Returns the page produced by the copy command, passing true to the inherited
            // two-argument FindOne overload.
            return FindOne(command, true);
        }

        /// <summary>
        /// Получить все страницы с опр. уровнем.
        /// </summary>
        /// <param name="pageLevel">Уровень выборки.</param>
        protected virtual IEnumerable<CmsPage> InnerFindAll(int? pageLevel = null)
        {
            // Shared by FindAll and RootPage; the optional level is the only difference between
            // them.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSelectAllCommand>();
            var parameter = new CmsPageSelectAllCommandParameter();

            // PageLevel is only assigned when a level is given, so null leaves the parameter
            // unfiltered by level.
            if (pageLevel.HasValue)
            {
                parameter.PageLevel = pageLevel;
            }

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            AdministrationAreaMediator.SetAreaFlag(parameter);
            command.ConfigureCommand(parameter);

            return Find(command);
        }

        /// <summary>
        /// Найти страницы (родительские или дочерние) по id-страницы.
        /// </summary>
        /// <param name="pageId">id страницы.</param>
        /// <param name="isSearchParents">Искать родительские или дочерние.</param>
        /// <param name="includeStartPage">Включить в выборку стартовую страницу.</param>
        /// <param name="plusLevel">Смещение уровня страницы.</param>
        protected virtual IEnumerable<CmsPage> GetFamilyPages(int pageId, bool isSearchParents, bool includeStartPage, int? plusLevel)
        {
            // Direction, start-page inclusion and level offset all travel in one parameter; the
            // command decides which pages form the family and in what order.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSelectFamilyPagesCommand>();
            var parameter = new CmsPageSelectFamilyPagesCommandParameter()
                {
                    Id = pageId,
                    IsSearchParents = isSearchParents,
                    IncludeStartPage = includeStartPage,
                    PlusLevel = plusLevel
                };

            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            AdministrationAreaMediator.SetAreaFlag(parameter);
            command.ConfigureCommand(parameter);

            // The result is copied into a list once, so later index access does not re-run the
            // command.
            var list = Find(command).ToList();

            // Устанавливаем в объекте соседние страницы.
            List<CmsPage> preparedList = list != null && list.Any() ? list.ToList() : new List<CmsPage>();
            // Siblings here are neighbours in the returned list order, not pages checked to share
            // a parent.
            int count = preparedList.Count;
            CmsPage page = null;

            for (int i = 0; i < count; i++)
            {
                page = preparedList[i];

                // Pages with no parent, such as the root, are left without sibling links.
                if (page.ParentPageId != null)
                {
                    // An interior page gets both neighbours. Trace for [Root (no parent), B, C]:
                    // at i = 1, B gets Root as previous and C as next, then previous is cleared
                    // because Root has no parent.
                    if (i > 0 && i < count - 1)
                    {
                        page.PreviousSibling = preparedList[i - 1];
                        page.NextSibling = preparedList[i + 1];

                        if (page.PreviousSibling.ParentPageId == null)
                        {
                            page.PreviousSibling = null;  
                        }
                    }

                    // The first entry gets only a next link, and only when at least one more entry
                    // follows.
                    if (i == 0 && i < count - 1)
                    {
                        page.NextSibling = preparedList[i + 1];      
                    }

                    // The last entry gets a previous link only when the list has more than two
                    // entries. In [Root, B, C], C at i = 2 gets B. In a two-entry list, the second
                    // entry gets none, and this branch does not clear a parentless neighbour.
                    if (i == count - 1 && count > 2)
                    {
                        page.PreviousSibling = preparedList[i - 1];
                    }
                }
            }

            // An empty command result yields an empty list, not null.
            return preparedList;
        }

        /// <summary>
        /// Получить количество страниц с различными статусами.
        /// </summary>
        /// <param name="pageId">ID страницы.</param>
        [ComVisible(false)]
        public virtual CmsPageCounts GetCountsForDifferentStatusPages(int pageId)
        {
            // Counts come back as a separate CmsPageCounts type rather than a page.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageGetCountsCommand>();
            var parameter = new CmsPageGetCountsCommandParameter
                {
                    Id = pageId
                };

            // Only site context is applied; the area flag is not set for counts.
            SiteAwareEntityObjectMediator.SetSiteEntity(parameter);
            command.ConfigureCommand(parameter);

            // A separate facade typed for CmsPageCounts is created here because the inherited
            // members return CmsPage.
            return new BusinessServiceFacade<CmsPageCounts, int>().FindOne(command);
        }

        /// <summary>
        /// Найти все страницы по id шаблона.
        /// </summary>
        /// <param name="templateId">Id шаблона.</param>
        [ComVisible(false)]
        public virtual IEnumerable<CmsPage> FindAllByTemplateId(int templateId)
        {
            // No site or area mediator is applied, so the template match is not narrowed by either
            // context here.
            var command = DependencyServiceLocator.Current.GetInstance<CmsPageSelectAllByTemplateIdDataCommand>();
            var parameter = new CmsPageSelectAllByTemplateIdCommandParameter()
                {
                    TemplateId = templateId
                };

            command.ConfigureCommand(parameter);

            // Runs through a newly created CmsPage facade rather than the inherited Find used
            // elsewhere in this service.
            return new BusinessServiceFacade<CmsPage, int>().Find(command);
        }
    }
}
