/*
 * Applies cms_sp_PageControlChangeTemplateRegions201506091611.sql; the base class splits it on GO
 * and executes the batches from the up or down folder.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Fixed the cms_sp_PageControlChangeTemplateRegions sp", Tag = "CmsPageControls")]
    public class UspPageControlChangeTemplateRegions201506091611 : StoredProcedureMigration
    {
        protected override string SpFileName { get { return "cms_sp_PageControlChangeTemplateRegions201506091611.sql"; } }   
    }
}
