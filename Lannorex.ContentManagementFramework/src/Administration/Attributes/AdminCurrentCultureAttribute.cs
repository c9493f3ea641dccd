namespace Lannorex.ContentManagementFramework.Administration.Attributes
{
	using System;
	using System.Globalization;
	using System.Threading;
	using System.Web;
	using System.Web.Mvc;

	using Lannorex.ContentManagementFramework.Domain;
	using Lannorex.DomainFramework.Common.Locator;

	/// <summary>
	/// Атрибут определения текущей культуры админки
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
	public class AdminCurrentCultureAttribute : AuthorizeAttribute
	{
		public AdminCurrentCultureAttribute()
		{
			this.Roles = "*";
			this.Users = "*";
		}
		/// <summary>
		/// Осуществить проверку достоверности основного запроса на доступ
		/// </summary>
		/// <param name="filterContext">Фильтр контекста</param>
		/// <returns>true - если пользователь авторизован</returns>
		protected override bool AuthorizeCore(HttpContextBase filterContext)
		{
			CultureInfo crntCulture = CultureInfo.CurrentCulture;

			var currentUser = DependencyServiceLocator.Current.GetInstance<ICmsContext>().ContextUser;

			// Clearing happens before the locale lookup, so "clear" together with "locale" stores
			// the new locale.
			if (filterContext.Request.QueryString["clear"] == "true")
			{
				System.Web.HttpContext.Current.Session["CMS:CurrentLocale"] = null;
			}

			if (!string.IsNullOrEmpty(filterContext.Request.QueryString["locale"]))
			{
				// An unknown culture name throws CultureNotFoundException during authorization.
				// The value "no=true" applies it for this request only, without saving it to the
				// session.
				crntCulture = new CultureInfo(filterContext.Request.QueryString["locale"]);
				if (filterContext.Request.QueryString["no"] != "true")
				{
					System.Web.HttpContext.Current.Session["CMS:CurrentLocale"] = crntCulture.Name;
				}
			}
			else if (System.Web.HttpContext.Current.Session["CMS:CurrentLocale"] != null)
			{
				crntCulture = new CultureInfo(System.Web.HttpContext.Current.Session["CMS:CurrentLocale"].ToString());
			}
			else if (currentUser != null && !(currentUser is CmsAnonimousUser) && !string.IsNullOrEmpty(currentUser.Locale))
			{
				crntCulture = new CultureInfo(currentUser.Locale);
			}
			else
			{
				// The first Accept-Language entry may carry a quality suffix such as ";q=0.8": the
				// language is the part before the ';'.
				var acceptLang = filterContext.Request.UserLanguages;
				if (acceptLang != null && acceptLang.Length > 0)
				{
					crntCulture = new CultureInfo(acceptLang[0].Split(';')[0]);
				}
			}

			// Only the UI culture is changed. CurrentCulture, which controls number and date
			// formats, stays untouched.
			Thread.CurrentThread.CurrentUICulture = crntCulture;

			// Authorization always succeeds; this attribute is used only for its side effect of
			// setting the culture.
			return true;
		}
	}
}
