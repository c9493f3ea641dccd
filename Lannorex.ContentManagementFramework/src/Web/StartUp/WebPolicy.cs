namespace Lannorex.ContentManagementFramework.Web.StartUp
{
	using System;
	using System.ComponentModel.Composition;
	using System.Web.Mvc;

	using Lannorex.ContentManagementFramework.Administration.Logic;
	using Lannorex.ContentManagementFramework.BizFacade;
	using Lannorex.ContentManagementFramework.DataAccess;
	using Lannorex.ContentManagementFramework.Domain;
	using Lannorex.ContentManagementFramework.SystemFacade;
	using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
	using Lannorex.ContentManagementFramework.Web.Etc;
	using Lannorex.DomainFramework.Common;
	using Lannorex.DomainFramework.Common.Locator;

	/// <summary>
	/// Политика инициализации WEB-части CMS
	/// </summary>
	internal static class WebPolicy
	{
		/// <summary>
		/// Инициализировть WEB-политику CMS
		/// </summary>
		/// <param name="dataConnectionResolver">Резолвер для определения доступа к определенной строке соединения в среде динамических строк соединения.</param>
		public static void Init(Func<object, string> dataConnectionResolver)
		{
			// Data access is registered before business services, and both before the cache
			// dependency and web features that may rely on them.
			RegisterDataAccess(dataConnectionResolver);
			RegisterBizServices();
			CmsCacheDependency.Init();
			RegisterWebFeatures();
		}

		/// <summary>
		/// Инициализация слоя доступа к данным
		/// </summary>
		/// <param name="dataConnectionResolver">Резолвер для определения доступа к определенной строке соединения в среде динамических строк соединения.</param>
		private static void RegisterDataAccess(Func<object, string> dataConnectionResolver)
		{
			DataAccessPolicy.Register(dataConnectionResolver);
		}

		/// <summary>
		/// Инициализация бизнес-слоя
		/// </summary>
		private static void RegisterBizServices()
		{
			BusinessFacadePolicy.Register();
		}

		/// <summary>
		/// Инициализация web-фич
		/// </summary>
		private static void RegisterWebFeatures()
		{
			// One instance serves both as ICmsContext and as IMapPath.
			var cmsContext = new DefaultCmsContext();

			// Регистрируем контекст CMS
			DependencyServiceLocator.Current.Register<ICmsContext>(cmsContext);

			// Регистрируем сервис достка к серверу
			DependencyServiceLocator.Current.Register<IMapPath>(cmsContext);

			// Регистрируем резолв url для страниц
			DependencyServiceLocator.Current.Register<ICmsPageUrlResolver>(new DefaultCmsPageUrlResolver());

			// Регистрируем дерево файлов, из которого шаблоны выбирают свой layout
			DependencyServiceLocator.Current.Register<IFileViewProvider<CmsTemplate>>(new CmsTemplateFileViewProvider());

			// устанавливаем кастомный резолвер шаблонов
			DependencyServiceLocator.Current.SetDefaultService<ITemplateResolver>(new NustacheTemplateResolver());

			// устанавливаем кастомную фабрику контроллеров
			ControllerBuilder.Current.SetControllerFactory(new CmsControllerFactory());

			// очищам стандартные view-движки
			ViewEngines.Engines.Clear();

			// Для запросов на страницы в CMS-области
			ViewEngines.Engines.AddCustom<RazorViewEngine>(p => p.IsInAdministrationArea(), "admin");
		}
	}
}
