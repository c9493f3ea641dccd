/*
 * Migration tagged CmsPageControls whose SpFileName gives the StoredProcedureMigration base the
 * script cms_sp_PageControlChangeTemplateRegions201403071528.sql; its ModuleName attribute holds
 * descriptive text.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Added the cms_sp_PageControlChangeTemplateRegions sp", Tag = "CmsPageControls")]
    public class UspPageControlChangeTemplateRegions201403071528 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_PageControlChangeTemplateRegions201403071528.sql"; }
        }
    }
}
