/*
 * Exported Users migration that supplies the script cms_sp_UserGetByEmail20130118.sql, a newer
 * script for the same procedure as UspUserGetByEmail20121109.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Updates cms_sp_UserGetByEmail procedure to improve mapping.", ModuleName = "Users")]
    public class UspUserGetByEmail20130118 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_UserGetByEmail20130118.sql"; }
        }
    }
}
