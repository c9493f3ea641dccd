/*
 * Handles administration sign-in, sign-out, forced password change and site switching. The login
 * form carries a hex tick timestamp made when it is rendered. A post is checked only when that
 * stamp is between MinSecondsLoginPeriod and MaxSecondsLoginPeriod seconds old and the Btn and
 * User fields are empty. Sign-in also needs valid credentials and membership in "Administration
 * access". Every failed post re-renders the form with a fresh stamp and the languages loaded in
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Lannorex.ContentManagementFramework.Administration.Controls;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.BusinessService;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	public class CmsAccountController : CmsBaseController
	{
		public const string LogonSalt = "cms";

		[ExcludeFromCodeCoverage]
		public virtual int MaxSecondsLoginPeriod
		{
			get { return 600; }
		}

		[ExcludeFromCodeCoverage]
		public virtual int MinSecondsLoginPeriod
		{
			get { return 2; }
		}

		private IEnumerable<object> languages;

		[ExcludeFromCodeCoverage]
		public IEnumerable<object> Languages
		{
			get
			{
				return languages;
			}
			protected set
			{
				languages = value;
			}
		}

		protected override void Initialize(RequestContext requestContext)
		{
			// Runs on every request before base initialization, projecting each CmsSystemLanguage
			// into an anonymous Name/Culture object.
			Languages =
			from p in new BusinessServiceFacade<CmsSystemLanguage, int>().FindAll()
			select new
			{
				Name = p.SystemLanguageName,
				Culture = p.CultureName
			};
			base.Initialize(requestContext);
		}

		[ExcludeFromCodeCoverage]
		public static string GenerateTimeStamp(DateTime date)
		{
			// Ticks are written as uppercase hex, so 255 ticks gives "FF". ValidateTimeStamp
			// parses this format back.
			return date.Ticks.ToString("X", CultureInfo.CurrentUICulture);
		}

		[ExcludeFromCodeCoverage]
		public virtual bool ValidateTimeStamp(string spin)
		{
			var validTimeStamp = false;
			if (!string.IsNullOrEmpty(spin))
			{
				var passDate = DateTime.MinValue;
				var now = DateTime.Now;
				long ticks;
				validTimeStamp = long.TryParse(spin, NumberStyles.HexNumber, CultureInfo.CurrentUICulture, out ticks);

				if (validTimeStamp)
				{
					passDate = new DateTime(ticks);
					var difference = now - passDate;
					// With the default periods, a stamp 30 seconds old passes. A stamp 1 second
					// old, 700 seconds old or in the future fails.
					validTimeStamp = passDate < now && difference.TotalSeconds < MaxSecondsLoginPeriod && difference.TotalSeconds > MinSecondsLoginPeriod;
				}
			}

			return validTimeStamp;
		}

		[ExcludeFromCodeCoverage]
		public ActionResult Logon()
		{
			return View(new AccountModel
			            	{
			            		UserName = string.Empty,
			            		User = string.Empty,
			            		Languages = Languages,
			            		TimeStamp = GenerateTimeStamp(DateTime.Now)
			            	});
		}

		[HttpPost]
		[ExcludeFromCodeCoverage]
		public ActionResult Logon(AccountModel model, string returnUrl)
		{
			ActionResult results = new EmptyResult();
			var viewing = true;

			if (ModelState.IsValid)
			{
				// A return URL of "/admin" or "/admin/" is replaced by the forms default URL.
				if (!string.IsNullOrEmpty(returnUrl) && returnUrl.TrimEnd('/').Equals("/admin"))
				{
					returnUrl = FormsService.DefaultUrl;
				}

				// A non-empty Btn or User or a rejected stamp adds no model error, so the form
				// simply re-renders.
				if (string.IsNullOrEmpty(model.Btn) && string.IsNullOrEmpty(model.User) && ValidateTimeStamp(model.TimeStamp))
				{
					if (MembershipService.ValidateUser(model.UserName, model.Password))
					{
						if (MembershipService.IsUserInGroup(model.UserName, "Administration access"))
						{
							FormsService.SignIn(model.UserName, model.RememberMe);
							// Only local return URLs are followed; anything else goes to the admin
							// home.
							results = IsLocalUrl(returnUrl) ? Redirect(returnUrl) : (ActionResult) RedirectToAction("Index", "CmsAdminHome");
							viewing = false;
						}
						else
						{
							ModelState.AddModelError("", GetText("The user has no sufficient rights.", "cms_Account"));
						}
					}
					else
					{
						ModelState.AddModelError("", GetText("The user name or password provided is incorrect.", "cms_Account"));
					}
				}
			}

			if (viewing)
			{
				model.Languages = Languages;
				model.TimeStamp = GenerateTimeStamp(DateTime.Now);
				results = View(model);
			}

			return results;
		}

		[ExcludeFromCodeCoverage]
		public ActionResult Logoff()
		{
			FormsService.SignOut();
			return RedirectToAction("Index", "CmsAdminHome");
		}

		[ExcludeFromCodeCoverage]
		public ActionResult ForcedPasswordChange()
		{
			// Without the FirstLoginFilterKey TempData entry the request is sent to Logoff instead
			// of showing the form.
			return TempData["FirstLoginFilterKey"] == null ? RedirectToAction("Logoff", "CmsAccount") : (ActionResult) View();
		}

		[HttpPost]
		[ValidateAntiForgeryToken(Salt = LogonSalt)]
		[ExcludeFromCodeCoverage]
		public ActionResult ForcedPasswordChange(ForcedPasswordChangeModel model, string returnUrl)
		{
			var results = View() as ActionResult;

			if (ModelState.IsValid)
			{
				try
				{
					// A failed update becomes a model error, so the second IsValid check below
					// keeps the form view.
					MembershipService.UpdateUser(ContextUser, model.NewPassword, false);
				}
				catch (Exception e)
				{
					ModelState.AddModelError("", e.Message);
				}

				if (ModelState.IsValid)
				{
					results = IsLocalUrl(returnUrl) ? Redirect(returnUrl) : (ActionResult) RedirectToAction("Index", "CmsAdminHome");
				}
			}

			return results;
		}

		private static bool IsLocalUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return false;
			}

			if (url[0] == '/')
			{
				// "/" and "/page" are local, but "//host" and "/\host" are not.
				return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
			}

			// "~/page" is local; any other form, including absolute URLs, is not.
			return url.Length > 1 && url[0] == '~' && url[1] == '/';
		}

		[CmsAuthorize]
		[ExcludeFromCodeCoverage]
		public ActionResult SwitchSite(int id)
		{
			var availableSites = SiteService.FindAvailableByUser(CmsContext.ContextUser);
			if (availableSites != null)
			{
				// If the id is not among the user's sites, ContextSite becomes null; duplicate ids
				// make SingleOrDefault throw.
				var site = availableSites.SingleOrDefault(e => e.Id == id);
				CmsContext.ContextSite = site;
			}
			return RedirectToAction("Index", "CmsAdminHome");
		}
	}
}
