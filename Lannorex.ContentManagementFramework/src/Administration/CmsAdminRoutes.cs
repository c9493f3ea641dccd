/*
 * Registers the routes of the administration area through the framework's routing extension
 * methods: it first ignores asset and handler URLs, then adds two media routes that are not
 * limited to /admin, then a run of specific /admin routes, and last a generic
 * admin/{controller}/{action}/{id} fallback. Routing tries routes in the order they are added, so
 * each specific /admin route must stay above the generic one or its URLs would be bound to a
 * controller named after the URL segment. Every /admin route carries CmsAdminAreaRouteConstraint,
 * which only checks that the current request's raw URL starts with "/admin", ignoring case and
 * route direction.
 */
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;

namespace Lannorex.ContentManagementFramework.Administration
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Cms административные маршруты.
	/// </summary>
	[ComVisible(false)]
	public class CmsAdminRoutes : AreaRegistration
	{
		/// <summary>
		/// Имя маршрута для просмотра оригинального медиа файла
		/// </summary>
		[ComVisible(false)]
		public const string AdminMediaFilePreviewOriginalRoute = "CmsAdminMediaFile_Preview_Original";

		/// <summary>
		/// Имя области администрирования
		/// </summary>
		[ComVisible(false)]
		public override string AreaName
		{
			// MVC uses this area name to identify this registration; it is not a URL prefix, since
			// the /admin prefix is written into each route pattern.
			[ComVisible(false)]
			get { return "Cms administration"; }
		}

		/// <summary>
		/// Регистрирует марштурты для приложений администрирования.
		/// </summary>
		/// <param name="context">Контекст регистрации области приложения с маршрутом.</param>
		[ComVisible(false)]
		public override void RegisterArea(AreaRegistrationContext context)
		{
			// With this false, a request for a file that exists on disk is served directly and
			// never reaches the routes below.
			context.Routes.RouteExistingFiles = false;

			// The ignore routes are added first so that assets and handler requests are excluded
			// before any MVC route can claim them.
			context.Routes.CmsAdministrationIgnoreRoute("admin/assets/{*pathInfo}");
			context.Routes.CmsAdministrationIgnoreRoute("admin/assets/{resource}.css");
			context.Routes.CmsAdministrationIgnoreRoute("admin/assets/{resource}.js");
			// Covers any .axd handler at any depth, for example "WebResource.axd/x".
			context.Routes.CmsAdministrationIgnoreRoute("{resource}.axd/{*pathInfo}");
			context.Routes.CmsAdministrationIgnoreRoute("admin/dbpatch.axd");

			// Public media route with no constraint, so it also matches outside /admin, for
			// example "media/code/abc" sets code to "abc"; controllers are looked up in the given
			// namespace.
			context.NonCmsMapRoute("Media_Code_Handler", "media/code/{code}", new { controller = "CmsBaseFrontEnd", action = "GetMediaContentByCode", code = UrlParameter.Optional }, null, new[] { "Lannorex.ContentManagementFramework.Web.ApplicationRuntime" });
			// The null constraint leaves this route open outside /admin; "mediafile/id/42.png"
			// splits at the dot into id "42" and ext "png".
			context.CmsAdministrationMapRoute("Media_Id_Handler", "mediafile/id/{id}.{ext}",
				                     new {controller = "CmsBaseFrontEnd", action = "GetMediaFileById", id = UrlParameter.Optional, ext = UrlParameter.Optional}, null, new[] { "Lannorex.ContentManagementFramework.Web.ApplicationRuntime"});

			// Without this route, "admin/account/logon" would fall to the generic route and look
			// for a controller named "account" instead of CmsAccount.
			context.CmsAdministrationMapRoute("CmsAdmin_Account", "admin/account/{action}/{id}",
							 new { controller = "CmsAccount", action = "Index", id = UrlParameter.Optional },
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			// The route name is a public constant so callers can build this URL by name; without
			// this route, "admin/media/a.jpg" would be read as controller "media".
			context.CmsAdministrationMapRoute(AdminMediaFilePreviewOriginalRoute, "admin/media/{fileName}",
				                 new { controller = "CmsMedia", action = "GetMediaFile", fileName = UrlParameter.Optional},
								 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			// Takes two ids after the action; the generic route has one id slot, so these
			// five-segment URLs would match nothing without it.
			context.CmsAdministrationMapRoute("CmsAdmin_GetPageControls", "admin/cmspage/pagecontrols/{pageId}/{templateRegionId}",
							 new { controller = "CmsPage", action = "PageControls", pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			context.CmsAdministrationMapRoute("CmsAdmin_AddPageContent", "admin/cmspage/addcontent/{pageId}/{templateRegionId}",
							 new { controller = "CmsPage", action = "AddContent", pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			context.CmsAdministrationMapRoute("CmsAdmin_AddContentModule", "admin/cmspage/addcontentmodule/{pageId}/{templateRegionId}",
							 new { controller = "CmsPage", action = "AddContentModule", pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional },
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			context.CmsAdministrationMapRoute("CmsAdmin_AddPageSnippet", "admin/cmspage/addsnippet/{pageId}/{templateRegionId}",
							 new { controller = "CmsPage", action = "AddSnippet", pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });
	
			context.CmsAdministrationMapRoute("CmsAdmin_AddPagePartialView", "admin/cmspage/addpartialview/{pageId}/{templateRegionId}",
							 new { controller = "CmsPage", action = "AddPartialView", pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			context.CmsAdministrationMapRoute("CmsAdmin_AddPageActionView", "admin/cmspage/addactionview/{pageId}/{templateRegionId}",
							 new { controller = "CmsPage", action = "AddActionView", pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional },
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			// Three id segments in fixed order: module, page, then template region.
			context.CmsAdministrationMapRoute("CmsAdmin_AddPageModule", "admin/cmspage/addmodule/{moduleid}/{pageId}/{templateRegionId}",
							 new { controller = "CmsPage", action = "AddModule", moduleid = UrlParameter.Optional, pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			// Removal needs the page control id as well as the page and region, so the URL ends
			// with it.
			context.CmsAdministrationMapRoute("CmsAdmin_RemovePageControl", "admin/cmspage/deletepagecontrol/{pageId}/{templateRegionId}/{pageControlId}",
							 new { controller = "CmsPage", action = "DeletePageControl", pageId = UrlParameter.Optional, templateRegionId = UrlParameter.Optional, pageControlId = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			// Keyed by page control id alone, under the CmsPageControl controller rather than
			// CmsPage.
			context.CmsAdministrationMapRoute("CmsAdmin_MoveUpPageControl", "admin/cmspagecontrol/moveup/{pageControlId}",
							 new {controller = "CmsPageControl", action = "MoveUp",  pageControlId = UrlParameter.Optional },
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			context.CmsAdministrationMapRoute("CmsAdmin_MoveDownPageControl", "admin/cmspagecontrol/movedown/{pageControlId}",
							 new {controller = "CmsPageControl", action = "MoveDown", pageControlId = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			// Second segment carries the revision id to show alongside the page id.
			context.CmsAdministrationMapRoute("CmsAdmin_PageHistoryView", "admin/cmspage/view/{id}/{latestRevisionId}",
							 new { controller = "CmsPage", action = "View", id = UrlParameter.Optional, latestRevisionId = UrlParameter.Optional },
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });


			// Moves page id to the target given in moveToId.
			context.CmsAdministrationMapRoute("CmsAdmin_PageMove", "admin/cmspage/move/{id}/{moveToId}",
							 new { controller = "CmsPage", action = "Move", id = UrlParameter.Optional, moveToId = UrlParameter.Optional },
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });

			context.CmsAdministrationMapRoute("CmsAdmin_PageAnnotations", "admin/cmspage/annotations/{id}/",
				             new {controller = "CmsPage", action = "EntityAnnotations", id = UrlParameter.Optional},
				             new {areaConstraint = new CmsAdminAreaRouteConstraint()});
			// Same URL shape the generic route would produce; the named route lets callers
			// generate this URL by name.
			context.CmsAdministrationMapRoute("CmsAdminSearch_Page", "admin/cmspage/edit/{id}",
				             new {controller = "CmsPage", action = "Edit", id = UrlParameter.Optional},
				             new {areaConstraint = new CmsAdminAreaRouteConstraint()});
			context.CmsAdministrationMapRoute("CmsAdminSearch_MediaContent", "admin/cmsmedia/view/{id}",
				             new {controller = "CmsMedia", action = "View", id = UrlParameter.Optional},
				             new {areaConstraint = new CmsAdminAreaRouteConstraint()});





			// No default for typeid, so the segment is required; "admin/cmscontenttype/addmeta"
			// without it skips this route and reaches the generic route as controller
			// "cmscontenttype".
			context.CmsAdministrationMapRoute("CmsContentType_MetaAdd", "admin/cmscontenttype/addmeta/{typeid}",
							 new {controller = "CmsContentType", action = "AddMeta"},
							 new {areaConstraint = new CmsAdminAreaRouteConstraint()});
			context.CmsAdministrationMapRoute("CmsContentType_MetaEdit", "admin/cmscontenttype/editmeta/{typeid}/{id}",
							 new {controller = "CmsContentType", action = "EditMeta"},
							 new {areaConstraint = new CmsAdminAreaRouteConstraint()});

			// Maps the bare "admin/mediapicker" to CmsMediaPicker; the generic route would instead
			// look for a controller named "mediapicker".
			context.CmsAdministrationMapRoute("CmsAdmin_MediaPicker", "admin/mediapicker",
							 new { controller = "CmsMediaPicker", action = "Index" },
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });
			context.CmsAdministrationMapRoute("CmsAdmin_MediaPicker_Load", "admin/mediapicker/load",
							 new { controller = "CmsMediaPicker", action = "Load"},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });
			context.CmsAdministrationMapRoute("CmsAdmin_MediaPicker_Browse", "admin/mediapicker/browse",
							 new { controller = "CmsMediaPicker", action = "Browse"},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });
			// The media picker routes have fixed URLs with no parameters, so any data must come
			// from the query string or form.
			context.CmsAdministrationMapRoute("CmsAdmin_MediaPicker_SaveMediaContent", "admin/mediapicker/savemediacontent",
							 new { controller = "CmsMediaPicker", action = "SaveMediaContent"},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });
			


			// Catch-all for every other /admin URL, and it must stay last: "admin" alone becomes
			// CmsAdminHome.Index, and "admin/foo/bar/5" becomes controller "foo", action "bar", id
			// "5".
			context.CmsAdministrationMapRoute("CmsAdmin_Generic", "admin/{controller}/{action}/{id}",
							 new { controller = "CmsAdminHome", action = "Index", id = UrlParameter.Optional},
							 new { areaConstraint = new CmsAdminAreaRouteConstraint() });
		}
	}
}
