/*
 * Exported Media migration whose only content is the script cms_sp_MediaSelectOne201206291745.sql,
 * which SpFileName returns to StoredProcedureMigration.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Updates cms_sp_MediaSelectOne procedure. Adds ParentMediaId and selecting sub folders.", ModuleName = "Media")]
    public class UspMediaSelectOne201206291745 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaSelectOne201206291745.sql"; }
        }
    }
}
