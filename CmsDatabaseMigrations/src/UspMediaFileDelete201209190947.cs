/*
 * Media migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_MediaFileDelete201209190947.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag="Creates cms_sp_MediaFileDelete procedure that is needed for editing media content functionality.",ModuleName="Media")]
    public class UspMediaFileDelete201209190947 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaFileDelete201209190947.sql"; }
        }
    }
}
