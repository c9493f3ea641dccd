/*
 * Migration whose SpFileName gives the StoredProcedureMigration base the script
 * cms_sp_EntitySearchCmsPage201208211014.sql; its ModuleName attribute holds descriptive text.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport( ModuleName = "Updates cms_sp_EntitySearchCmsPage procedure - to search by URL as well", Tag = "Module")]
    public class UspEntitySearchCmsPage201208211014 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_EntitySearchCmsPage201208211014.sql"; }
        }
    }
}
