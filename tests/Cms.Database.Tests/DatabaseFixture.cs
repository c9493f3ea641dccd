using System;
using System.Collections;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using CmsDatabaseMigrations;
using Lannorex.ContentManagementFramework;
using Lannorex.ContentManagementFramework.BizFacade;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.DataAccess;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.UnityLocator;
using MigSharp;
using Unity;
using Xunit;

namespace Cms.Database.Tests
{
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }

    /// <summary>
    /// Applies the migrations to the SQL Server stand-in (127.0.0.1, port CMS_SQL_PORT, else 14330)
    /// as the program's dbpatch handler does, then registers the data access and business services
    /// as CmsPolicy.Init does, with a request context on site 1 and the seeded administrator.
    /// </summary>
    public class DatabaseFixture
    {
        public DatabaseFixture()
        {
            // Settings (App.config) name paths relative to the output folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // The meta value providers are looked up in the folder that CmsExtensionManager names after
            // the base folder (the web root's bin\ in the program), here an empty one.
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "bin\\");

            // The configured connection string (App.config), pointed at the stand-in's port.
            ConnectionString = new SqlConnectionStringBuilder(
                ConfigurationManager.ConnectionStrings[ConfigurationManager.AppSettings["CurrentSqlConnection"]].ConnectionString)
            {
                DataSource = "127.0.0.1," + (Environment.GetEnvironmentVariable("CMS_SQL_PORT") ?? "14330")
            }.ConnectionString;

            // The migrations job, as the handler behind /admin/dbpatch.axd runs it, on that connection (the handler
            // itself needs a live request: outside one, Mono's System.Web reads settings from no config file).
            var options = new MigrationOptions();
            options.SupportedProviders.Set(new[] { "SqlServer2008" });
            var migrator = new Migrator(ConnectionString, "SqlServer2008", options);
            migrator.FetchMigrationsTo(MigrationsConfiguration.PathToMigrationsAssembly, long.MaxValue, new string[0]).Execute();

            // The registrations of CmsPolicy.Init, with a test context instead of the HTTP one.
            var locator = new UnityServiceLocatorWithLazy(new UnityContainer());
            DependencyServiceLocator.Current = locator;
            DataAccessPolicy.Register(type => ConnectionString);
            BusinessFacadePolicy.Register();
            CmsCacheDependency.Init();
            Context = new TestCmsContext();
            locator.Register<ICmsContext>(Context);
            locator.Register<IMapPath>(Context);
            Context.ContextSite = new CmsSiteService().FindOne(1);
            Context.User = new CmsUserInformationService().GetUserInformationByLoginName("admin", true).LoggedInUser;
        }

        public string ConnectionString { get; private set; }

        public TestCmsContext Context { get; private set; }

        /// <summary>
        /// A name no earlier run has used.
        /// </summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }

    /// <summary>
    /// The request context of an administrator working on site 1.
    /// </summary>
    public class TestCmsContext : ICmsContext, IMapPath
    {
        private readonly Hashtable _items = new Hashtable();

        public CmsUser User { get; set; }
        public CmsUser ContextUser { get { return User; } }
        public CmsSite ContextSite { get; set; }
        public CmsPage ContextPage { get; set; }
        public IDictionary ContextItems { get { return _items; } }
        public bool IsInAdministrationArea { get { return true; } }
        public bool UseBuiltInFlow { get; set; }

        public string MapPath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/'));
        }
    }
}
