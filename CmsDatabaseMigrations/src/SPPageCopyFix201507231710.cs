/*
 * Applies cms_sp_PageCopy201507231710.sql through the shared stored procedure migration, which
 * splits the script into batches and executes each one in turn.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Updates cms_sp_PageCopy procedure. Page Key should be modified to ensure uniqueness of the key", ModuleName = "Pages")]
    public class SPPageCopyFix201507231710 : StoredProcedureMigration
    {
        protected override string SpFileName { get { return "cms_sp_PageCopy201507231710.sql"; } }
    }
}
