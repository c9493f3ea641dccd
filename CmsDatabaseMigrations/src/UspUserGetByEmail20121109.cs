/*
 * Exported Users migration that supplies the script cms_sp_UserGetByEmail20121109.sql through
 * SpFileName; a later class replaces the same procedure.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Updates cms_sp_UserGetByEmail procedure.", ModuleName = "Users")]
    public class UspUserGetByEmail20121109 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_UserGetByEmail20121109.sql"; }
        }
    }
}
