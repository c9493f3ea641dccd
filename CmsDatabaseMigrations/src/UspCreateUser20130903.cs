/*
 * Users migration whose SpFileName gives the StoredProcedureMigration base the script name
 * cms_sp_CreateUser201309031000.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Users", Tag = "Added a IsInitial parameter in stored procedure")]
    public class UspCreateUser20130903 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_CreateUser201309031000.sql"; }
        }
    }
}
