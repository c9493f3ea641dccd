/*
 * Applies cms_sp_MediaContentSelectAll201312200955.sql, running the batches from the up folder on
 * upgrade and from the down folder on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(Tag = "Fixed the cms_sp_MediaContentSelectAll stored procedure", ModuleName = "Media")]
	public class MediaContentSelectAll201312200954 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_MediaContentSelectAll201312200955.sql"; } }
	}
}
