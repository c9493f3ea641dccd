/*
 * Renders a page's breadcrumb trail as an HTML list. The Value getter asks the page service for
 * the parent chain of TargetPage, then either drops placeholder pages or makes them non-clickable,
 * depending on the placeholder mode. It then expands each page through its presentation strategy
 * into breadcrumb items and stores the result in base.Value. Because that stored value is reused
 * on later reads, call ForPage and PlaceholderPageMode before the value is first read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.Etc.PagePresent;
using Lannorex.ContentManagementFramework.Web.MvcPowered.Components.Models;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Component for rendering Page Breadcrumbs
	/// </summary>
	[ComVisible(false)]
	public class CmsPageBreadcrumbs : CmsMvcBaseComponent<CmsPageBreadcrumbs, IEnumerable<CmsPageComponentItem>>
	{
		#region CmsBasePageContextComponent

		/// <summary>
		/// Page Service
		/// </summary>
		private readonly CmsPageService _pageService = new CmsPageService();

		private CmsPage _targetPage;

		/// <summary>
		/// Page from which will be calculating Breadcrumbs
		/// </summary>
		protected virtual CmsPage TargetPage
		{
			get
			{
				// The context page is looked up only when no page has been assigned, and the
				// result is kept in the field.
				return _targetPage ??
					(_targetPage = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextPage);
			}

			set
			{
				_targetPage = value;
			}
		}

		/// <summary>
		/// Value of Component
		/// </summary>
		protected override IEnumerable<CmsPageComponentItem> Value
		{
			get
			{
				var value = base.Value;
				if (TargetPage != null && value == null)
				{
					IEnumerable<CmsPage> parents = _pageService.GetParentsPages(TargetPage.Id, true);
					if (parents != null)
					{
						// The last page is taken before placeholders are filtered out, so if it is
						// a hidden placeholder, no item gets marked as latest.
						var latestItem = parents.LastOrDefault();

						//filter Placeholder pages
						if (placeholderPageMode == PlaceholderPagesMode.Hide)
						{
							parents = parents.Where(p => p.BehaviourPageType != CmsPageBehaviourTypeKind.Placeholder);
						}

						value = parents.SelectMany(p =>
						{
							var strategy = PagePresentStrategyFactory.GetStrategy(p);
							var items = new List<CmsPageComponentItem>();
							foreach (var item in strategy.GetBreadcrumbItems())
							{
								// An item whose PageId matches the last page in the chain is
								// rendered as plain text, not as a link.
								item.IsLatest = latestItem != null
									&& item.PageId == latestItem.Id;
								if (item.PageBehaviourType == CmsPageBehaviourTypeKind.Placeholder
									&& placeholderPageMode == PlaceholderPagesMode.NotClickable)
								{
									// In NotClickable mode the URL is cleared and IsLatest is
									// forced to true, so the template writes just the title, with
									// no link and no separator.
									item.Url = null;
									item.IsLatest = true;
								}
								items.Add(item);
							}
							return items;
						});
						// Storing the result makes base.Value non-null, so later reads skip the
						// service call.
						base.Value = value;
					}
				}
				return value;
			}
		}

		#endregion CmsBasePageContextComponent

		/// <summary>
		/// The default UsualPage mode applies neither the Hide filter nor the NotClickable rewrite.
		/// </summary>
		private PlaceholderPagesMode placeholderPageMode = PlaceholderPagesMode.UsualPage;

		/// <summary>
		/// Constructor of CmsPageBreadcrumbComponent
		/// </summary>
		/// <param name="htmlHelper">see <see cref="HtmlHelper"/></param>
		public CmsPageBreadcrumbs(HtmlHelper htmlHelper)
			: base(htmlHelper)
		{
			Component = this;
			SetDefaultTemplate();
		}

		/// <summary>
		/// Set default component's templates
		/// </summary>
		private void SetDefaultTemplate()
		{
			Wrapper(tag: "ul", htmlAttributes: new { @class = "b-breadcrumb__list" });

			InlineTemplate = p =>
			{
				var sb = new StringBuilder();
				foreach (var item in p)
				{
					if (item.IsLatest)
					{
						sb.AppendFormat("<li class=\"b-breadcrumb__item\">{0}</li>",
							HttpUtility.HtmlEncode(item.Title));
					}
					else
					{
						// Every linked item is followed by a separator, so items A, B and C with C
						// latest render as A > B > C.
						sb.AppendFormat("<li class=\"b-breadcrumb__item\"><a class=\"b-breadcrumb__link\" href=\"{0}\">{1}</a></li><li class=\"b-breadcrumb__separator\">&gt;</li>",
							HttpUtility.HtmlEncode(item.Url), HttpUtility.HtmlEncode(item.Title));
					}
				}
				return sb.ToString();
			};
		}

		#region CmsPageBreadcrumbs Components

		/// <summary>
		/// Create breadcrumbs for page
		/// </summary>
		/// <param name="page">see <see cref="CmsPage"/></param>
		/// <returns>see <see cref="CmsPageBreadcrumbs"/></returns>
		[ComVisible(false)]
		public CmsPageBreadcrumbs ForPage(CmsPage page)
		{
			if (page == null)
			{
				// A null page stops rendering, but the value is still assigned below.
				CancelRender = true;
			}
			TargetPage = page;

			return this;
		}

		/// <summary>
		/// Create breadcrumbs with defined processing of Placeholder pages
		/// </summary>
		/// <param name="value">Mode of Placeholder pages</param>
		/// <returns>see <see cref="CmsPageBreadcrumbs"/></returns>
		[ComVisible(false)]
		public CmsPageBreadcrumbs PlaceholderPageMode(PlaceholderPagesMode value)
		{
			placeholderPageMode = value;
			return this;
		}

		#endregion CmsPageBreadcrumbs Components
	}
}
