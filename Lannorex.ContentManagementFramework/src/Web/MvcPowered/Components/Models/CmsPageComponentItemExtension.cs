namespace Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Models
{
	using System.Collections.Generic;
	using System.Linq;

	using Lannorex.ContentManagementFramework.Domain;
	using Lannorex.ContentManagementFramework.Web.Etc.PagePresent;
	using Lannorex.DomainFramework.Common;

	/// <summary>
	/// Список страниц и их дочерних страниц
	/// </summary>
	public static class CmsPageComponentItemExtension
	{
		/// <summary>
		/// Получить коллекцию с иерархией страниц
		/// </summary>
		/// <param name="component">Входной компонент страницы (корневой)</param>
		/// <param name="pageCollection">Коллекция страниц</param>
		/// <param name="currentPage">Текущая страница</param>
		/// <param name="maxVisibleLevel">Максимряфный уровень иерархии, отображающийся в результирующей коллекции</param>
		/// <returns>Связный список узлов страниц</returns>
		public static IEnumerable<CmsPageComponentItemForNavigation> GetHierarchyFromCollection(
			this CmsPageComponentItemForNavigation component,
			IEnumerable<CmsPage> pageCollection,
			CmsPage currentPage,
			int maxVisibleLevel)
		{
			IEnumerable<CmsPageComponentItemForNavigation> result = null;

			if (pageCollection != null)
			{
				var fullCollection = pageCollection.Where(p => p != null).ToList();
				if (fullCollection.Any())
				{
					// The top of the hierarchy is the smallest PageLevel present. If that level is
					// 0, levels 0 and 1 are taken together as roots. Otherwise only pages at
					// exactly that level are roots; for example, with levels {2,3,4} only the
					// level-2 pages become roots.
					int minLevel = fullCollection.Select(p => p.PageLevel).Min();
					var pages = fullCollection.Where(p => minLevel == 0 ? p.PageLevel <= (minLevel + 1) : p.PageLevel == minLevel).ToArray();
					result = AdoptPages(fullCollection, currentPage, maxVisibleLevel, pages);
				}
			}

			// When the collection is null, empty or all nulls, the caller gets its own component
			// back as a single-item sequence instead of null.
			return result ?? new[] { component }.AsEnumerable();
		}  
		
		/// <summary>
		/// Преобразовать страницы в компоненты
		/// </summary>
		/// <param name="fullCollection">Полная коллекция страниц</param>
		/// <param name="currentPage">Текущая страница</param>
		/// <param name="maxVisibleLevel">Максимряфный уровень иерархии, отображающийся в результирующей коллекции</param>
		/// <param name="pages">Подмножество полной коллекции для преобразования</param>
		/// <returns>Связный список узлов страниц</returns>
		private static IEnumerable<CmsPageComponentItemForNavigation> AdoptPages(
			IList<CmsPage> fullCollection,
			CmsPage currentPage,
			int maxVisibleLevel,
			CmsPage[] pages)
		{
			IEnumerable<CmsPageComponentItemForNavigation> result = null;

			if (pages.Any(p => p != null))
			{
				// The last page in input order is marked IsLatest. This flag depends on the order
				// of the incoming collection.
				var latestItem = pages.LastOrDefault();

				var items = pages.SelectMany(p =>
				{
					var strategy = PagePresentStrategyFactory.GetStrategy(p);
					var itenerable = new List<CmsPageComponentItemForNavigation>();

					foreach (var item in strategy.GetNavigationItems())
					{
						if (item.ChildPages == null)
						{
							// Children are built by recursing through GetNested on every call, so
							// each nesting level rescans the full collection. A ParentPageId cycle
							// would recurse without end.
							item.ChildPages = CmsPageComponentItemExtension.GetNested(p.Id, fullCollection, currentPage, maxVisibleLevel);
						}
						else
						{
							// Items supplied by the strategy that already carry children keep
							// them, and the nested pages are appended after them.
							item.ChildPages = item.ChildPages.Concat(CmsPageComponentItemExtension.GetNested(p.Id, fullCollection, currentPage, maxVisibleLevel));
						}

						item.IsLatest = latestItem != null && p.Id == latestItem.Id;
						// A strategy can set CancelResetCurrentState to keep its own IsCurrent
						// value instead of having it recomputed from the current page.
						if (!item.CancelResetCurrentState)
						{
							item.IsCurrent = currentPage != null && p.Id == currentPage.Id;
						}

						// A maxVisibleLevel of zero or less means no limit. Otherwise, pages
						// deeper than the limit are still built but are marked invisible.
						item.IsVisible = maxVisibleLevel <= 0 || !(p.PageLevel > maxVisibleLevel);

						itenerable.Add(item);
					}

					return itenerable;
				}).ToList();

				// This runs after children are materialized, so a parent with Level above 0 is
				// marked current when a direct child is current. Level 0 items are never promoted.
				items.ForEach(p =>
				{
					if (!p.IsCurrent && p.Level > 0)
					{
						p.IsCurrent = p.ChildPages.Any(q => q.IsCurrent);
					}
				});

				result = items;
			}

			// Returns null when pages is empty or all null. Callers replace that null with their
			// own default.
			return result;
		}

		/// <summary>
		/// Получить вложенные узлы
		/// </summary>
		/// <param name="parentId">Иденитфикатор родительского узла</param>
		/// <param name="pageCollection">Полная коллекция страниц</param>
		/// <param name="currentPage">Текущая страница</param>
		/// <param name="maxVisibleLevel">Максимряфный уровень иерархии, отображающийся в результирующей коллекции</param>
		/// <returns>Связный список узлов страниц</returns>
		private static IEnumerable<CmsPageComponentItemForNavigation> GetNested(
			int? parentId,
			IList<CmsPage> pageCollection,
			CmsPage currentPage,
			int maxVisibleLevel)
		{
			IEnumerable<CmsPageComponentItemForNavigation> result = null;

			// A null parentId matches pages whose ParentPageId is null, because lifted equality on
			// int? treats two nulls as equal.
			var pages = pageCollection.Where(p => p.ParentPageId == parentId).ToArray();
			result = AdoptPages(pageCollection, currentPage, maxVisibleLevel, pages);

			// Always returns a non-null sequence, so the ChildPages of each navigation item can be
			// enumerated without null checks.
			return result ?? new List<CmsPageComponentItemForNavigation>();
		}
	}
}
