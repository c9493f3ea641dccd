/*
 * Runs the database migrations when an HTTP request reaches this handler: it builds a
 * SqlServer2008 migrator from the configured connection string, executes the fetched batch, and
 * then writes a confirmation.
 */
namespace CmsDatabaseMigrations.Web.Handlers
{
    using System.Web;
    using MigSharp;

    public class DatabaseMigrations : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            var options = new MigrationOptions();

            options.SupportedProviders.Set(new[] { "SqlServer2008" });

            var migrator = new Migrator(MigrationsConfiguration.ConnectionString, "SqlServer2008", options);

            // With long.MaxValue as the target and no extra assemblies, the batch includes every
            // migration in the configured assembly.
            var batch = migrator.FetchMigrationsTo(MigrationsConfiguration.PathToMigrationsAssembly, long.MaxValue, new string[0]);
            batch.Execute();

            context.Response.Write("Migrations have been applied.");
        }

        public bool IsReusable
        {
            get { return true; }
        }
    }
}
