/*
 * Adds a nullable Locale string column of size 15 to the Users table as its only up action. It
 * runs no script files and has no down actions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	public class CmsUserLocale201502072201: BatchMigration
	{
		static Action<IDatabase> AlterUsersTable = d =>
			d.Tables["Users"].AddNullableColumn("Locale", DbType.String).OfSize(15);
		protected override IEnumerable<string> SpFileNames
		{
			get { return new List<string>(); }
		}

		protected override IEnumerable<Action<IDatabase>> UpActions
		{
			get
			{
				yield return AlterUsersTable;
			}
		}

		protected override IEnumerable<Action<IDatabase>> DownActions
		{
			get { return new List<Action<IDatabase>>(); }
		}
	}
}
