/*
 * Applies cms_sp_MediaDelete201309251039.sql, executing up-folder batches on upgrade and
 * down-folder batches on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(ModuleName = "Media", Tag = "Fixed cms_sp_MediaDelete stored procedure")]
	public class UspMediaDelete201309251039 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_MediaDelete201309251039.sql"; } }
	}
}
