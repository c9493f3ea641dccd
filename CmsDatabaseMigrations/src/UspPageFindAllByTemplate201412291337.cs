/*
 * Migration tagged Page whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_PageSelectAllByTemplateId201412291121.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Added cms_sp_PageSelectAllByTemplateId SP.", Tag = "Page")]
    public class UspPageFindAllByTemplate201412291337 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageSelectAllByTemplateId201412291121.sql"; }
        }
    }
}
