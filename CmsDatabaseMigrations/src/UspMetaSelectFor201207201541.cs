/*
 * Exported Metas migration whose script, cms_sp_EntityMetaSelectFor201207201541.sql, has a name
 * that differs from the class name's UspMetaSelectFor prefix.
 */
namespace CmsDatabaseMigrations.Migrations
{
    using MigSharp;

    [MigrationExport(Tag = "Changes  stored procedure. Removes selecting meta values for not created entity", ModuleName = "Metas")]
    public class UspMetaSelectFor201207201541 : StoredProcedureMigration
    {
        protected override string SpFileName
        {
            get { return "cms_sp_EntityMetaSelectFor201207201541.sql"; }
        }
    }
}
