/*
 * Applies cms_sp_Content_Save201301011501.sql, executing up-folder batches on upgrade and
 * down-folder batches on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(ModuleName = "ContentTypes", Tag = "Return new Id when save content")]
	public class ContentRevisions201301011501 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_Content_Save201301011501.sql"; } }
	}
}
