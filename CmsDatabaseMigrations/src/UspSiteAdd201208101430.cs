/*
 * Exported stored procedure migration whose only content is the script
 * cms_sp_SiteAdd201208101430.sql, which SpFileName returns to StoredProcedureMigration.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(ModuleName = "Updates cms_sp_SiteAdd procedure. New DF version requires identification field to be named Id.", Tag = "Module")]
    public class UspSiteAdd201208101430 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_SiteAdd201208101430.sql"; }
        }
    }
}
