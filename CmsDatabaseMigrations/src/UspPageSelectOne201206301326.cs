/*
 * Exported stored procedure migration that returns the single script
 * cms_sp_PageSelectOne201206301326.sql from SpFileName to its base.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(ModuleName = "Updates cms_sp_PageSelectOne procedure. Add AdminCaption to select.", Tag = "Module")]
    public class UspPageSelectOne201206301326 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageSelectOne201206301326.sql"; }
        }
    }
}
