/*
 * Internal Metas migration whose SpFileName gives the StoredProcedureMigration base the script
 * name cms_sp_EntityMetaDelete201211141010.sql.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Metas", Tag = "Changes  stored procedure. Removes selecting meta values")]
    internal class UspEntityMetaDelete201211141010 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_EntityMetaDelete201211141010.sql"; }
        }
    }
}
