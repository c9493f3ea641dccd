/*
 * Exported Media migration whose only content is the script cms_sp_MediaSelectAll201206291744.sql,
 * which SpFileName returns to the base.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Updates cms_sp_MediaSelectAll procedure. Adds ParentMediaId.", ModuleName = "Media")]
    public class UspMediaSelectAll201206291744 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaSelectAll201206291744.sql"; }
        }
    }
}
