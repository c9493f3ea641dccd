/*
 * Supplies navigation items, breadcrumbs, meta keywords, title, description and H1 text for one
 * CmsPage. The getters take no arguments, so in this contract the page passed to Init is their
 * only input, and Init must run first.
 */
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.MvcPowered;
using Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Models;

namespace Lannorex.ContentManagementFramework.Web.Etc.PagePresent
{
	public interface IPagePresentStrategy
	{
		void Init(CmsPage page);
		IEnumerable<CmsPageComponentItemForNavigation> GetNavigationItems();
		IEnumerable<CmsPageComponentItem> GetBreadcrumbItems();

		string GetPageMetaKeywords();
		string GetPageMetaTitle();
		string GetPageMetaDescription();
		string GetPageH1();
	}
}
