/*
 * Templates migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_TemplateRegionAdd201307041349.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Updates cms_sp_TemplateRegionAdd procedure. Adds Id out parameter.",
        ModuleName = "Templates")]
    public class UspTemplateRegionAdd201307041349 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_TemplateRegionAdd201307041349.sql"; }
        }
    }
}
