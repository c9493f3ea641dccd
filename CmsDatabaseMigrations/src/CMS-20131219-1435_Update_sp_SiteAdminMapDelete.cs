/*
 * Applies cms_sp_SiteAdminMapDelete201312191435.sql, executing its up-folder batches on upgrade
 * and its down-folder batches on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(Tag = "Add the cms_sp_SiteAdminMapDelete", ModuleName = "Admin Area Structure")]
	public class SiteAdminMapDelete201312191434 : StoredProcedureMigration
	{
        protected override string SpFileName { get { return "cms_sp_SiteAdminMapDelete201312191435.sql"; } }
	}
}
