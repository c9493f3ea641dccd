using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	/// <summary>
	/// Replaces the content save procedure; it writes each save as a new revision.
	/// </summary>
	[MigrationExport(ModuleName = "ContentTypes", Tag = "Save content as a new revision")]
	public class ContentSave201303240912 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_Content_Save201303240912.sql"; } }
	}
}
