/*
 * Media migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_MediaDelete201309061502.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Media", Tag = "Added cms_sp_MediaDelete stored procedure")]
    public class UspMediaDelete201309061502 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaDelete201309061502.sql"; }
        }
    }
}
