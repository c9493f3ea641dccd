/*
 * Migration tagged Module whose SpFileName gives the StoredProcedureMigration base the script
 * cms_sp_PageSelectOne201306100947.sql; its ModuleName attribute holds descriptive text.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Updates cms_sp_PageSelectOne procedure. Add AdminCaption to select.", Tag = "Module")]
    public class UspPageSelectOne201306100947 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageSelectOne201306100947.sql"; }
        }
    }
}
