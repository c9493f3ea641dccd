/*
 * Media migration whose only override, SpFileName, gives the StoredProcedureMigration base the
 * script name cms_sp_MediaFileSelectOne201301221520.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Add possibility to select file without media content.", ModuleName = "Media")]
    public class SPMediaFileSelectOne201301221520 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaFileSelectOne201301221520.sql"; }
        }
    }
}
