/*
 * Exported Media migration that supplies the StoredProcedureMigration base with one script,
 * cms_sp_MediaFileSave201206261509.sql, through its SpFileName override.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Creates cms_sp_MediaFileSave procedure that is needed for editing media content functionality.", ModuleName = "Media")]
    public class UspMediaFileSave201206261509 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaFileSave201206261509.sql"; }
        }
    }
}
