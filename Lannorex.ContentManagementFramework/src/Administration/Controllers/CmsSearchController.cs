/*
 * Runs the admin quick search. SearchSnippet renders the empty search form. Search takes the
 * posted query and chosen areas, trims the query and hands it to SearchInAreas, which asks one
 * named ICmsSearchService per area and merges their results into one list. An invalid model state,
 * a missing model or a blank query ends in a redirect to the admin home page instead of a results
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    public class CmsSearchController : CmsAdminController
    {
        /// <summary>
        /// Загружает сниппет управляемой области быстрого поиска
        /// </summary>
        /// <returns>PartalViewResult со сниппетом</returns>
        public ActionResult SearchSnippet()
        {
            return PartialView("SearchSnippet", new CmsAdminSearchSnippetModel());
        }

        /// <summary>
        /// Осуществляет поиск в сайте и областях администрирования
        /// </summary>
        /// <param name="model">Модель со строкой запроса и областями поиска</param>
        /// <returns>Результаты поиска</returns>
        [HttpPost]
        public ActionResult Search(CmsAdminSearchSnippetModel model)
        {
            if (model == null)
                this.RedirectToAction("Index", "CmsAdminHome");

            ActionResult result = null;

            if (this.ModelState.IsValid && model != null &&
                !string.IsNullOrWhiteSpace(model.SearchQuery))
            {
                // The trimmed query is both what the services receive and what the view shows
                // back, so "  news " searches for "news".
                var searchModel = new CmsAdminSearchModel {SearchQuery = model.SearchQuery.Trim()};

                // "All" is dropped rather than resolved as a service, so areas ["All", "Pages"]
                // search only Pages, and posting only "All" gives an empty result list.
                searchModel.Results =
                    SearchInAreas(searchModel.SearchQuery, model.SearchAreas.Where(e => e != "All"));

                result = View(searchModel);
            }

            // result stays null whenever a check above fails, and that null becomes the redirect.
            return result ?? this.RedirectToAction("Index", "CmsAdminHome");
        }

        /// <summary>
        /// Осуществляет поиск по указанному запросу в областях поиска
        /// </summary>
        /// <param name="searchQuery">Строка запроса</param>
        /// <param name="areas">Области для поиска</param>
        /// <returns>Коллекция результатов</returns>
        [NonAction]
        public static IEnumerable<CmsAdminSearchResult> SearchInAreas(string searchQuery,
            IEnumerable<string> areas)
        {
            Guard.ArgumentNotNull(searchQuery, "searchQuery");
            Guard.ArgumentNotNull(areas, "areas");

            var results = new List<CmsAdminSearchResult>();

            foreach (string area in areas)
            {
                // The area string is the key under which a search service is registered in the
                // locator, so each posted area must match a registration.
                ICmsSearchService service =
                    DependencyServiceLocator.Current.GetInstance<ICmsSearchService>(area);

                IEnumerable<CmsAdminSearchResult> areaResults = service.Search(searchQuery);

                foreach (CmsAdminSearchResult searchResult in areaResults)
                {
                    // Each hit is tagged with the area it came from. Results keep the order of the
                    // areas, then each service's own order.
                    searchResult.SearchArea = area;
                    results.Add(searchResult);
                }
            }

            return results;
        }
    }
}
