/*
 * Exported Media migration whose sole content is the script cms_sp_MediaAdd201206291742.sql,
 * supplied by SpFileName.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Updates cms_sp_MediaAdd procedure. Adds ParentMediaId.", ModuleName = "Media")]
    public class UspMediaAdd201206291742 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaAdd201206291742.sql"; }
        }
    }
}
