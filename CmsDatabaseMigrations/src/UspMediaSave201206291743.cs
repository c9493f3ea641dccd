/*
 * Exported Media migration whose only content is the script cms_sp_MediaSave201206291743.sql,
 * returned by SpFileName.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Updates cms_sp_MediaSave procedure. Adds ParentMediaId.", ModuleName = "Media")]
    public class UspMediaSave201206291743 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_MediaSave201206291743.sql"; }
        }
    }
}
