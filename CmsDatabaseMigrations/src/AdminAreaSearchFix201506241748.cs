/*
 * Applies cms_sp_EntitySearchCmsMediaContent201506241748.sql, taking its batches from the
 * configured up folder on upgrade and from the down folder on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Updates cms_sp_EntitySearchCmsMediaContent procedure. Main admin area search now should not throw exceptions when Media is found.", ModuleName = "Media")]
    public class AdminAreaSearchFix201506241748 : StoredProcedureMigration
    {
        protected override string SpFileName { get { return "cms_sp_EntitySearchCmsMediaContent201506241748.sql"; } }
    }
}
