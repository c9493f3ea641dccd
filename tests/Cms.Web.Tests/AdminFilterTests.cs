/*
 * Runs the admin MVC filters directly on hand-built filter contexts. The three filters are
 * CmsAuthorizeAttribute, FirstLoginActionFilterAttribute and AdminCurrentCultureAttribute. Each
 * test first calls FakeCms.SignIn to put the user and his groups in the service locator. It then
 * builds a ControllerContext over a FakeHttpContext for an admin path, plus the descriptor of
 * AnyController.Index. After calling the filter it reads context.Result, where null means the
 * action may run. The culture test also sets a real HttpContext.Current with a session, then
 * resets it and the thread UI culture.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.Administration.Attributes;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.Domain;
using Xunit;

namespace Cms.Web.Tests
{
    public class AdminFilterTests
    {
        /// <summary>
        /// Gives filter contexts a controller and an action descriptor; Index itself is never
        /// invoked.
        /// </summary>
        public class AnyController : Controller
        {
            public ActionResult Index() { return null; }
        }

        /// <summary>
        /// Looks up Index by name through reflection over AnyController; an empty ControllerContext
        /// is enough for that lookup.
        /// </summary>
        private static ActionDescriptor IndexAction()
        {
            var controller = new ReflectedControllerDescriptor(typeof(AnyController));
            return controller.FindAction(new ControllerContext(), "Index");
        }

        /// <summary>
        /// Replaces any earlier sign-in with this user and groups. Runs OnAuthorization on a
        /// context for "/admin/cmssite" and returns the result the attribute set, or null if it let
        /// the request through.
        /// </summary>
        private static ActionResult Authorize(CmsAuthorizeAttribute attribute, CmsUser user, params string[] groups)
        {
            FakeCms.SignIn(user, groups);
            var context = new AuthorizationContext(
                new ControllerContext(new FakeHttpContext("/admin/cmssite"), new RouteData(), new AnyController()),
                IndexAction());
            attribute.OnAuthorization(context);
            return context.Result;
        }

        [Fact]
        public void Admin_access_needs_the_admin_group_and_any_of_the_listed_groups()
        {
            var user = new CmsUser { Id = 3, LoginName = "ann" };

            // Anonymous users and users outside "Administration access" get 401 (the log-on page).
            Assert.IsType<HttpUnauthorizedResult>(Authorize(new CmsAuthorizeAttribute(), new CmsAnonimousUser()));
            // Being signed in and in some other group is not enough.
            Assert.IsType<HttpUnauthorizedResult>(Authorize(new CmsAuthorizeAttribute(), user, "Editors"));
            // Being in the listed UserGroups does not help without "Administration access" as
            // well.
            Assert.IsType<HttpUnauthorizedResult>(Authorize(new CmsAuthorizeAttribute { UserGroups = "Developers" }, user, "Developers"));

            // Members of "Administration access" pass; with UserGroups one of them is also needed.
            Assert.Null(Authorize(new CmsAuthorizeAttribute(), user, "Administration access"));
            // UserGroups is a comma-separated list; being in "Developers", the second entry, is
            // enough.
            Assert.Null(Authorize(new CmsAuthorizeAttribute { UserGroups = "Power user,Developers" }, user, "Administration access", "Developers"));

            // Admins lacking the listed groups go to the no-rights page.
            var denied = Assert.IsType<HttpCmsUserHasNoRightsResult>(
                Authorize(new CmsAuthorizeAttribute { UserGroups = "Developers" }, user, "Administration access"));
            // Refusal for missing rights is a distinct result type that carries the no-rights URL,
            // unlike the 401 above.
            Assert.Equal("/admin/cmsaccount/userhasnorights", denied.RedirectUrl);
        }

        [Fact]
        public void Users_with_an_initial_password_are_sent_to_change_it_first()
        {
            var filter = new FirstLoginActionFilterAttribute();
            var user = new CmsUser { Id = 8, LoginName = "bob", HasInitialPassword = true };
            FakeCms.SignIn(user, "Administration access");
            var controller = new AnyController();
            var context = new ActionExecutingContext(
                new ControllerContext(new FakeHttpContext("/admin/cmspage"), new RouteData(), controller),
                IndexAction(), new Dictionary<string, object>());

            filter.OnActionExecuting(context);

            // The filter sends the user to the forced password change: the user's Id 8 goes in
            // "page" and the request path in "returnUrl".
            var redirect = Assert.IsType<RedirectToRouteResult>(context.Result);
            Assert.Equal("CmsAccount", redirect.RouteValues["controller"]);
            Assert.Equal("ForcedPasswordChange", redirect.RouteValues["action"]);
            Assert.Equal(8, redirect.RouteValues["page"]);
            Assert.Equal("/admin/cmspage", redirect.RouteValues["returnUrl"]);
            // Besides redirecting, the filter leaves an entry under FirstLoginFilterKey in the
            // controller's TempData.
            Assert.True(controller.TempData.ContainsKey(FirstLoginActionFilterAttribute.FirstLoginFilterKey));

            // Once the password is changed the action runs.
            user.HasInitialPassword = false;
            // The same context is reused, so the earlier redirect must be cleared; otherwise the
            // Null assertion below would see the old result.
            context.Result = null;
            filter.OnActionExecuting(context);
            Assert.Null(context.Result);
        }

        [Fact]
        public void The_admin_language_is_the_browsers_first_one_without_its_quality()
        {
            FakeCms.SignIn(new CmsAnonimousUser());
            // Gives HttpContext.Current a real HttpContext with an in-process session container,
            // next to the fake context passed to the filter.
            var request = new HttpContext(new HttpRequest("", "http://localhost/admin", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(request, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = request;
            // The filter changes the current thread's UI culture, so the old culture is saved here
            // and restored in the finally block.
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Accept-Language: ru;q=0.9,en;q=0.8
                var context = new AuthorizationContext(
                    new ControllerContext(new FakeHttpContext("/admin", "ru;q=0.9", "en;q=0.8"), new RouteData(), new AnyController()),
                    IndexAction());
                new AdminCurrentCultureAttribute().OnAuthorization(context);
                Assert.Null(context.Result);
                // Of "ru;q=0.9" and "en;q=0.8" the first entry wins, and its ";q=0.9" suffix is
                // dropped, leaving "ru".
                Assert.Equal("ru", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                HttpContext.Current = null;
            }
        }
    }
}
