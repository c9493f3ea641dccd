/*
 * Runs three media procedure scripts in the listed order, with no schema actions in either
 * direction. Each file's up batches run on upgrade and its down batches on rollback.
 */
using System;
using System.Collections.Generic;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	[MigrationExport(ModuleName = "Media", Tag = "Added some stored procedures (cms_sp_MediaFileRemoveByIds and cms_sp_MediaFileSelectByFolderIds). Fixed cms_sp_MediaContentSelectOne")]
	public class UspMediaStoredProcedures201309261631 : BatchMigration
	{
		protected override IEnumerable<string> SpFileNames
		{
			get
			{
				yield return "cms_sp_MediaFileRemoveByIds201309261631.sql";
				yield return "cms_sp_MediaFileSelectByFolderIds201309261630.sql";
				yield return "cms_sp_MediaContentSelectOne201309261636.sql";
			}
		}

		/// <summary>
		/// Returning empty lists fills the abstract members of BatchMigration and leaves this
		/// migration purely script based.
		/// </summary>
		protected override IEnumerable<Action<IDatabase>> UpActions
		{
			get { return new List<Action<IDatabase>>(); }
		}

		protected override IEnumerable<Action<IDatabase>> DownActions
		{
			get { return new List<Action<IDatabase>>(); }
		}
	}
}
