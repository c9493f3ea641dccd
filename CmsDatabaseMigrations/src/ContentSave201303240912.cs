using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	/// <summary>
	/// There is no MigrationExport attribute on this class, unlike the others.
	/// </summary>
	public class ContentSave201303240912 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_Content_Save201303240912.sql"; } }
	}
}
