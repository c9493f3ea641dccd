/*
 * Pages migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_PageSelectAllByPageKey201309101449.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Pages", Tag = "Added cms_sp_PageSelectAllByPageKey procedure.")]
    public class UspPageSelectAllByPageKey201309101449 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageSelectAllByPageKey201309101449.sql"; }
        }
    }
}
