/*
 * Media migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_MediaSelectAll201209110954.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Updates cms_sp_MediaSelectAll procedure. Can selecting all subfolders now.", ModuleName = "Media")]
    public class UspMediaSelectAll201209110954 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaSelectAll201209110954.sql"; }
        }
    }
}
