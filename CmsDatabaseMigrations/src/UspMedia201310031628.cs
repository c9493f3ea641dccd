/*
 * Reapplies three media procedure scripts in the listed order with no schema actions, running each
 * file's up batches on upgrade and its down batches on rollback.
 */
using System;
using System.Collections.Generic;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(Tag = "Updates some stored procedures", ModuleName = "Media")]
	public class UspMedia201310031628 : BatchMigration
	{
		protected override IEnumerable<string> SpFileNames
		{
			get
			{
				yield return "cms_sp_MediaContentAddMany201310031024.sql";
				yield return "cms_sp_MediaContentFindByKeywords201310031406.sql";
				yield return "cms_sp_MediaSave201310031339.sql";
			}
		}

		/// <summary>
		/// With an empty list, BatchMigration goes straight to the scripts.
		/// </summary>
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
