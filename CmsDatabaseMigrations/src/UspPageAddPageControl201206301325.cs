/*
 * Exported stored procedure migration that returns the single script
 * cms_sp_PageAddPageControl201206301325.sql from SpFileName to its base class.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(ModuleName = "Updates cms_sp_PageAddPageControl procedure. Add AdminCaption parameter.", Tag = "Module")]
    public class UspPageAddPageControl201206301325 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageAddPageControl201206301325.sql"; }
        }
    }
}
