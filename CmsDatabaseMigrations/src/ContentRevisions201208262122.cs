/*
 * Runs five script files with no schema actions, applying each file's up batches on upgrade and
 * its down batches on rollback.
 */
using System;
using System.Collections.Generic;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(ModuleName = "ContentTypes", Tag = "Initial actions for content revisions")]
	public class ContentRevisions201208262122 : BatchMigration
	{
		protected override IEnumerable<string> SpFileNames
		{
			get
			{
				yield return "cms_sp_Content_Remove_IsDeleted.sql";
				yield return "cms_sp_Content_Add201208262122.sql";
				yield return "cms_sp_ContentSelectOne201208262122.sql";
				yield return "cms_sp_Content_Save201208262122.sql";
				// BatchMigration walks this list in the same order for both directions, so this
				// script runs after the four procedure scripts on upgrade and on rollback alike.
				yield return "PopulateContentRevisions201208262122.sql";
			}
		}

		protected override IEnumerable<Action<IDatabase>> UpActions
		{
			get
			{
				return new List<Action<IDatabase>>();
			}
		}

		protected override IEnumerable<Action<IDatabase>> DownActions
		{
			get
			{
				return new List<Action<IDatabase>>();
			}
		}
	}
}
