/*
 * Media migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_MediaContentAdd201307041347.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Updates cms_sp_MediaContentAdd procedure. Added out parameter.",
        ModuleName = "Media")]
    public class UspMediaContentAdd201307041347 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaContentAdd201307041347.sql"; }
        }
    }
}
