/*
 * Applies cms_sp_MediaContentSelectAll201311111614.sql, executing its up-folder batches on upgrade
 * and its down-folder batches on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(Tag = "Fixed the cms_sp_MediaContentSelectAll stored procedure", ModuleName = "Media")]
	public class MediaContentSelectAll201311111447 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_MediaContentSelectAll201311111614.sql"; } }
	}
}
