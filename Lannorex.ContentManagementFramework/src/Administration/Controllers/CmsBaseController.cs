using System.Globalization;
using System.Runtime.InteropServices;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Attributes;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.SystemFacade.Globalization;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.Common.Locator;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Базовый контроллер с проверкой авторизации
	/// </summary>
	[ComVisible(false)]
	[AdminCurrentCulture]
	public abstract class CmsBaseController : CmsBaseApplicationController
	{
		private IFormsAuthenticationService _formsService;

		private IMembershipService _membershipService;

		private CmsSiteService _siteService;

		/// <summary>
		/// Серввис аультентификации на сайте
		/// </summary>
		[ComVisible(false)]
		public IFormsAuthenticationService FormsService
		{
			[ComVisible(false)]
			get { return _formsService; }
			protected set { _formsService = value; }
		}

		/// <summary>
		/// Сервис работы с учётными записями
		/// </summary>
		[ComVisible(false)]
		public IMembershipService MembershipService
		{
			[ComVisible(false)]
			get { return _membershipService; }
			protected set { _membershipService = value; }
		}

		/// <summary>
		/// Cms site service
		/// </summary>
		[ComVisible(false)]
		public CmsSiteService SiteService
		{
			[ComVisible(false)]
			get { return _siteService; }
			protected set { _siteService = value; }
		}

		/// <summary>
		/// Текущий пользователь, на от имени которого был осушествлён вход на 
		/// сайт (НЕ пользователь Администратора).
		/// </summary>
		[ComVisible(false)]
		public CmsUser ContextUser
		{
			[ComVisible(false)]
			get { return CmsContext.ContextUser; }
		}

		protected ICmsContext CmsContext
		{
			// Resolved from the locator on every access, so each read returns whatever instance is
			// registered at that moment.
			get { return DependencyServiceLocator.Current.GetInstance<ICmsContext>(); }
		}

		[ComVisible(false)]
		public bool IsInAdministrationArea
		{
			[ComVisible(false)]
			get { return false; }
		}

		/// <summary>
		/// Initializes the specified request context.
		/// </summary>
		/// <param name="requestContext">The request context.</param>
		protected override void Initialize(System.Web.Routing.RequestContext requestContext)
		{
			// If a FormsService instance has not been assigned to this Controller,
			// we here create one.  This provides the ability to easily know at
			// all times whether this instance has been correctly initialized.
			if (FormsService == null)
			{
				// The first controller to initialize creates the service and registers it as the
				// default; later controllers take that shared instance from the locator.
				if (!DependencyServiceLocator.Current.IsDefaultServiceRegistered<IFormsAuthenticationService>())
				{
					FormsService = new FormsAuthenticationService();
					DependencyServiceLocator.Current.SetDefaultService<IFormsAuthenticationService>(FormsService);
				}
				else
				{
					FormsService = DependencyServiceLocator.Current.GetInstance<IFormsAuthenticationService>();
				}
			}

			// A membership service that is already assigned, for example through the protected
			// setter, is kept, and the locator is not consulted.
			if (MembershipService == null)
			{
				if (!DependencyServiceLocator.Current.IsDefaultServiceRegistered<IMembershipService>())
				{
					MembershipService = new CmsMembershipService();
					DependencyServiceLocator.Current.SetDefaultService<IMembershipService>(MembershipService);
				}
				else
				{
					MembershipService = DependencyServiceLocator.Current.GetInstance<IMembershipService>();
				}
			}

			if (SiteService == null)
			{
				// Unlike the two services above, a new site service is created for each
				// controller, without consulting the locator.
				SiteService = new CmsSiteService();
			}

			// The services are assigned before the base initialization so that they are ready once
			// it has run.
			base.Initialize(requestContext);
		}

		[ComVisible(false)]
		public ActionResult UserHasNoRights()
		{
			return View();
		}

		protected override void HandleUnknownAction(string actionName)
		{
			// Requests for an unknown action are answered with the 404 view instead of the default
			// exception.
			ActionResult result = Prepare404View();
			result.ExecuteResult(ControllerContext);
		}

		/// <summary>
		/// Возвращает переведеныый текст.
		/// </summary>
		/// <param name="original">Текст, который следует перевести. </param>
		/// <param name="domain">Домен(Файл ресурсов) множ</param>
		/// <param name="values">Аргументы для подстановки в текст. Первый аргумент всегда подставляется вместо
		/// первого вхождения '{0}' и т.д.</param>
		/// <returns>Текст на нужном языке.</returns>
		protected static string GetText(string original, string domain, params object[] values)
		{
			// The domain chooses the catalog section, and the current UI culture chooses the
			// language.
			return GlobalizationFacade.Current.WithDomain(domain, System.Globalization.CultureInfo.CurrentUICulture).GetText(original, values);
		}
	}
}
