/*
 * Pages migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_PageGetCountsForDifferentStatus201309061158.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Pages", Tag = "Get counts statuses for different pages")]
    public class UspPageGetCountsForDifferentStatus201309061158 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageGetCountsForDifferentStatus201309061158.sql"; }
        }
    }
}
