using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Web.Mvc;
using System.Web.WebPages;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.Etc.PagePresent;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Web.MvcPowered
{
	/// <summary>
	/// Page for view of Razor CMS
	/// </summary>
	/// <typeparam name="TModel">Класс модели представления</typeparam>
	[ComVisible(false)]
	public abstract class CmsWebViewPage<TModel> : WebViewPage<TModel>
	{
		/// <summary>
		/// Page on which executing this Page
		/// </summary>
		[ComVisible(false)]
		public virtual CmsPage ContextPage
		{
			get
			{
				return DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextPage;
			}
		}

		private bool _isLoaded = false;

		internal Dictionary<string, IEnumerable<CmsPageControl>> PageControls
		{
			get
			{
				// Loads lazily when controls are read before InitHelpers has run.
				if (!_isLoaded)
				{
					CmsPageInit();
				}
				return _pageControls;
			}
		}

		/// <summary>
		/// List of temporary CmsPageControl
		/// </summary>
		protected Dictionary<string, IEnumerable<CmsPageControl>> _pageControls =
			new Dictionary<string, IEnumerable<CmsPageControl>>();

		/// <summary>
		/// Execute controls with regions
		/// </summary>
		/// <param name="name">Regions name</param>
		/// <returns>see <see cref="HelperResult"/></returns>
		[ComVisible(false)]
		public HelperResult RenderRegion(string name)
		{
			return new HelperResult(p => WriteControls(name, p)(p));
		}

		/// <summary>
		/// Start initation of controls on Page
		/// </summary>
		[ComVisible(false)]
		public override void InitHelpers()
		{
			base.InitHelpers();
			// Regions and ViewBag metadata must be ready before the view body runs, since the
			// layout reads Title, Description and Keywords.
			CmsPageInit();
		}

		/// <summary>
		/// Определяем Метаданные для текущей страницы, и заполняем список контролов.
		/// </summary>
		protected virtual void CmsPageInit()
		{
			// A template placed in TempData under this key switches the page into preview mode and
			// skips the context page entirely.
			var templateForPreview = TempData["ContextTemplateForPreview"] as CmsTemplate;
			if (templateForPreview != null)
			{
				var templateRegions = templateForPreview.HasRegions
					? templateForPreview.TemplateRegions
					: new List<CmsTemplateRegion>();

				foreach (var region in templateRegions)
				{
					var templateRegion = region;
					// Keys already in the dictionary are kept, so controls added earlier by a
					// subclass are not overwritten.
					if (!_pageControls.ContainsKey(templateRegion.TemplateRegionName))
					{
						_pageControls.Add(templateRegion.TemplateRegionName, new[]
							{
								new CmsPageControl
									{
										PageControlTypeKey = 8
									}
							});
					}
				}
				//заголовки пустые до определения страниц
				ViewBag.PageName = string.Empty;
				ViewBag.Title = string.Format("{0} preview", templateForPreview.TemplateName);
				ViewBag.Description = string.Empty;
				ViewBag.Keywords = string.Empty;
			}
			else
			{
				var page = ContextPage;
				if (page != null)
				{
					// Assumes the context page always has a Template; a null Template would throw
					// here.
					var templateRegions = page.Template.HasRegions
						? page.Template.TemplateRegions
						: new List<CmsTemplateRegion>();

					foreach (var region in templateRegions)
					{
						var templateRegion = region;
						// Regions without controls are left out, so WriteControls renders nothing
						// for them.
						if (templateRegion.HasControls
							&& !_pageControls.ContainsKey(templateRegion.TemplateRegionName))
						{
							_pageControls.Add(templateRegion.TemplateRegionName, templateRegion.RegionControls);
						}
					}

					var pageStrategy = PagePresentStrategyFactory.GetStrategy(page);
					ViewBag.PageName = pageStrategy.GetPageH1();
					ViewBag.Title = pageStrategy.GetPageMetaTitle();
					ViewBag.Description = pageStrategy.GetPageMetaDescription();
					ViewBag.Keywords = pageStrategy.GetPageMetaKeywords();
				}
			}
			// Set even when there is no page or preview, so a page with no context is not reloaded
			// on each read.
			_isLoaded = true;
		}

		/// <summary>
		/// Write controls in regions
		/// </summary>
		/// <param name="regionName">Regions name</param>
		/// <param name="writer">see <see cref="TextWriter"/></param>
		/// <returns>Funct thar write controls</returns>
		protected virtual Action<TextWriter> WriteControls(string regionName, TextWriter writer)
		{
			return p =>
			{
				// An unknown region name writes nothing rather than throwing.
				var controls = PageControls.ContainsKey(regionName)
					? PageControls[regionName]
					: null;

				if (controls != null)
				{
					foreach (var pageControl in controls)
					{
						CmsMvcPageControlFactory.ExecuteControl(regionName, pageControl, p, Html);
					}
				}
			};
		}
	}
}
