/*
 * Renders a content module inside a child action. Each configured data source becomes a query over
 * generic CMS entities that is filtered, sorted, joined and paged in that order. The results are
 * then materialized into one shared dictionary under keys built from the source name. The template
 * resolver from the service locator turns the module template and that dictionary into the string
 * returned as content. The current request's query string, session and route data feed the filters
 * and the pager.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime.ContentModuleModels;
using Lannorex.ContentManagementFramework.Web.Etc;
using Lannorex.DomainFramework.Common.Locator;
using System.Linq;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    public class CmsContentModuleController : PageNotFoundHandledController
    {
        /// <summary>
        /// Sources are handled one at a time against the same dictionary, so two sources with the
        /// same name overwrite each other's entries and the last one wins.
        /// </summary>
        public virtual ActionResult RenderContentModule(ContentModuleModel model)
        {
            // Serves the page controls' RenderAction only: a visitor's request is answered 404.
            if (!ControllerContext.IsChildAction)
            {
                return Prepare404View();
            }

            var viewModel = new Dictionary<string, object>();
            foreach (var d in model.Sources)
            {
                // A null expression means the source has no filter, so the whole set of its
                // content type is queried.
                var expression = this.GetExpression(d);
                var list = expression != null
                               ? GenericContentService.GetAll(d.ContentTypeId).Where(expression)
                               : GenericContentService.GetAll(d.ContentTypeId);

                // Sorting precedes paging so Skip/Take in SetPager cut an ordered sequence; joins
                // also come before paging, so the pager counts the joined query.
                list = this.SortSource(list, d);
                list = this.JoinSource(list, d);
                list = this.SetPager(viewModel, d, list);
                this.InitViewModelForSource(viewModel, d.Name, list);
            }

            var templateResolver = DependencyServiceLocator.Current.GetInstance<ITemplateResolver>();
            var content = templateResolver.Resolve(model.Template, viewModel);
            
            return this.Content(content);
        }

        /// <summary>
        /// Applies each join in turn: TypeId, when set, wins and goes to JoinContent; otherwise a
        /// non-empty Type name is loaded and passed to JoinWith; a join with neither is skipped.
        /// </summary>
        protected virtual IQueryable<GenericCmsEntity> JoinSource(IQueryable<GenericCmsEntity> list, ContentModuleDataSource dataSource)
        {
            if (dataSource.Joins != null)
                foreach (var d in dataSource.Joins)
                {
                    // Select is split on commas without trimming, so "A, B" yields "A" and " B";
                    // an empty Select passes an empty column list.
                    string[] selecModel = new string[] { };
                    if (!string.IsNullOrEmpty(d.Select))
                        selecModel = d.Select.Split(',');

                    
                    if (d.TypeId.HasValue)
                        list = list.JoinContent(d.TypeId.Value, d.PrimaryKey, d.ForeignKey, () => selecModel);
                    else if(!string.IsNullOrEmpty(d.Type))
                    {
                        // Passing true makes Type.GetType throw when the name cannot be loaded
                        // instead of returning null.
                        var type = Type.GetType(d.Type, true);
                        list = list.JoinWith(d.PrimaryKey, d.ForeignKey, () => selecModel, type);
                    }
                        
                }

            return list;
        }


        /// <summary>
        /// ToList runs the query once, so the items and both flags come from the same results; for
        /// a source named News the keys are News (each entity's Values), NewsResults and
        /// NewsNoResults.
        /// </summary>
        protected virtual void InitViewModelForSource(
            Dictionary<string, object> viewModel, string name, IQueryable<GenericCmsEntity> list)
        {
            var total = list.ToList();

            viewModel[name] = total.Select(p => p.Values);
            viewModel[name + "Results"] = total.Count > 0;
            viewModel[name + "NoResults"] = total.Count == 0;
        }

        /// <summary>
        /// With an enabled pager, cuts the list to one page and stores a PagerViewModel under the
        /// source name plus "Pager"; otherwise the list comes back unchanged.
        /// </summary>
        protected virtual IQueryable<GenericCmsEntity> SetPager(
            Dictionary<string, object> viewModel, ContentModuleDataSource d, IQueryable<GenericCmsEntity> list)
        {
            if (d.Pager != null && d.Pager.Enabled)
            {
                // A missing page key in the query string means page 1.
                var currentPageIndex = Convert.ToInt32(this.Request.QueryString[d.Pager.PageKey] ?? "1");

                int totalResultsCount = this.GetCount(list);
                int pageSize = d.Pager.PageSize;
                // The total was counted above, before this cut; with PageSize 10 and page 3 this
                // skips 20 and takes rows 21 to 30.
                list = list.Skip(d.Pager.PageSize * (currentPageIndex - 1)).Take(d.Pager.PageSize);

                /** Начало pager'а */
                var pager = new PagerViewModel
                {
                    AfterCurrentPages = new List<PagerItemModel>(),
                    BeforeCurrentPages = new List<PagerItemModel>(),
                    Key = d.Pager.PageKey,
                    Url = this.Request.Url.AbsolutePath + "?",
                };

            
                // Строим урл для пейджера
                var p = pager;
                // Copies every other query parameter, URL-encoded, into the base URL with a
                // trailing '&' after each pair, so those parameters survive a page change.
                foreach (var key in this.Request.QueryString.AllKeys)
                {
                    if (key != p.Key)
                        p.Url += string.Format("{0}={1}&", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(this.Request.QueryString[key]));
                }

                pager.ShowPager = totalResultsCount > pageSize;

                // Строим список страниц
                var totalPagesCount = (int)Math.Ceiling(totalResultsCount / (double)pageSize);
                var linkCount = d.Pager.VisibleLinkCount;
                // Finds the zero-based group of VisibleLinkCount links holding the current page:
                // with 5 links, page 7 gives 7 / 5 = 1, and page 10, dividing exactly, gives 10 /
                // 5 - 1 = 1, so both sit in the group of pages 6 to 10, while page 5 gives group 0
                // (pages 1 to 5).
                var groupNumber = currentPageIndex % linkCount == 0 ? (int)Math.Floor((double)(currentPageIndex / linkCount)) - 1 : (int)Math.Floor((decimal)(currentPageIndex / linkCount));
                var group = groupNumber * linkCount + 1;

                var startNumber = group;
                var endNumber = group + linkCount - 1;
                // Only groups after the first get a previous link, to the page just before the
                // group; the group 6 to 10 links back to 5.
                if (startNumber > linkCount)
                    pager.PrevLink = new PagerItemModel { Index = startNumber - 1 };

                // A next link exists only if pages remain past the group; otherwise the group is
                // cut at the last page, so with 8 pages the group 6 to 10 shows 6 to 8.
                if (endNumber < totalPagesCount)
                {
                    pager.NextLink = new PagerItemModel { Index = endNumber + 1 };
                }
                else
                {
                    endNumber = totalPagesCount;
                }

                // Splits the group's pages around the current index; if that index lies outside
                // the group, CurrentPage stays unset.
                for (var num = startNumber; num <= endNumber; num++)
                {
                    if (num < currentPageIndex)
                        pager.BeforeCurrentPages.Add(new PagerItemModel { Index = num });

                    if (num == currentPageIndex)
                        pager.CurrentPage = new PagerItemModel { Index = num };

                    if (num > currentPageIndex)
                        pager.AfterCurrentPages.Add(new PagerItemModel { Index = num });
                }
                
                viewModel[d.Name + "Pager"] = pager;
                /** Конец pager'а */
            }

            return list;
        }


        protected virtual int GetCount(IQueryable<GenericCmsEntity> list)
        {
            return list.Count();
        }

        /// <summary>
        /// Orders by the entity's indexer value for OrderField, descending when Desc is set; an
        /// empty field name leaves the query's order as it is.
        /// </summary>
        protected virtual IQueryable<GenericCmsEntity> SortSource(
            IQueryable<GenericCmsEntity> list, ContentModuleDataSource d)
        {
            var orderField = d.OrderField;
            if (!string.IsNullOrEmpty(orderField))
            {
                if (!d.Desc)
                {
                    list = list.OrderBy(p => p[orderField]);
                }
                else
                {
                    list = list.OrderByDescending(p => p[orderField]);
                }
            }

            return list;
        }

        /// <summary>
        /// Получает выражение для запроса сущностей.
        /// </summary>
        /// <param name="d">Источник данных.</param>
        /// <returns>Выражение.</returns>
        /// <remarks>Может вернуть null. Это означает, что запрос (экземпляра <see cref="ContentModuleDataSource"/>)
        /// не включает выражение Where.</remarks>
        protected virtual Expression<Func<GenericCmsEntity, bool>> GetExpression(ContentModuleDataSource d)
        {
            // Builds an equality filter on the property named by Where.ParameterName. The compared
            // value is Where.Value itself for Const, or is looked up under the key Where.Value in
            // the query string, session or route data. A null value, WhereType.None or an unlisted
            // type leaves the filter off. Where is read without a null check, so every source must
            // set it.
            Expression<Func<GenericCmsEntity, bool>> expression = null;
            object value = null;
            string parameterName = d.Where.ParameterName;
            switch (d.Where.Type)
            {
                case WhereType.None:
                    break;

                case WhereType.Const:
                    value = d.Where.Value;
                    if (value != null)
                    {
                        expression = p => p.PropertyEquals(parameterName, value);
                    }

                    break;

                case WhereType.QueryString:
                    value = this.Request.QueryString[d.Where.Value];
                    if (value != null)
                    {
                        expression = p => p.PropertyEquals(parameterName, value);
                    }
                    
                    break;

                case WhereType.Session:
                    value = this.Session[d.Where.Value];
                    if (value != null)
                    {
                        expression = p => p.PropertyEquals(parameterName, value);
                    }
                    
                    break;

                case WhereType.MvcRouteData:
                    value = this.ControllerContext.RouteData.Values[d.Where.Value];
                    if (value != null)
                    {
                        expression = p => p.PropertyEquals(parameterName, value);
                    }

                    break;
            }

            return expression;
        }
    }
}
