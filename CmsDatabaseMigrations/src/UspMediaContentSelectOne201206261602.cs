/*
 * Exported Media migration that supplies the StoredProcedureMigration base with one script,
 * cms_sp_MediaContentSelectOne201206261602.sql, through the SpFileName override.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Creates cms_sp_MediaContentSelectOne procedure that is needed for editing media content functionality.", ModuleName = "Media")]
    public class UspMediaContentSelectOne201206261602 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaContentSelectOne201206261602.sql"; }
        }
    }
}
