/*
 * Exported Media migration that supplies the StoredProcedureMigration base with one script,
 * cms_sp_MediaContentSave201206261523.sql, through its SpFileName override.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Creates cms_sp_MediaContentSave procedure that is needed for editing media content functionality.", ModuleName = "Media")]
    public class UspMediaContentSave201206261523 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaContentSave201206261523.sql"; }
        }
    }
}
