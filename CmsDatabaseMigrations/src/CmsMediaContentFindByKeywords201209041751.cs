/*
 * Applies cms_sp_MediaContentFindByKeywords201209041751.sql, executing each batch from the up
 * folder on upgrade and from the down folder on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(Tag = "Created procedure for searching media", ModuleName = "Media")]
    public class CmsMediaContentFindByKeywords201209041751 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_MediaContentFindByKeywords201209041751.sql"; } }
	}
}
