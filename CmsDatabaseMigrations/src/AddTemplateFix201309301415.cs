/*
 * Applies cms_sp_TemplateAdd201309301415.sql, executing its up-folder batches on upgrade and its
 * down-folder batches on rollback.
 */
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Fix returning Id after creating.", ModuleName = "Templates")]
    public class AddTemplateFix201309301415 : StoredProcedureMigration
	{
		protected override string SpFileName { get { return "cms_sp_TemplateAdd201309301415.sql"; } }
	}
}
