/*
 * Exported Users migration whose only content is the stored procedure script
 * cms_sp_GetUsersForManagement201207200923.sql, returned through SpFileName.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Updates cms_sp_GetUsersForManagement procedure. Adds sorting for grid.", ModuleName = "Users")]
    public class UspGetUsersForManagement201207200923 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_GetUsersForManagement201207200923.sql"; }
        }
    }
}
