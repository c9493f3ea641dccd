/*
 * Exported stored procedure migration that returns the single script
 * cms_sp_PageControlSavePageControlSave201206301327.sql from SpFileName to its
 * StoredProcedureMigration base.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(ModuleName = "Updates cms_sp_PageControlSavePageControlSave procedure. Add AdminCaption parameter.", Tag = "Module")]
    public class UspPageControlSave201206301327 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageControlSavePageControlSave201206301327.sql"; }
        }
    }
}
