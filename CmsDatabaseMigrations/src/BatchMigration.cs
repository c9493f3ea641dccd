/*
 * Lets one migration run schema actions and then several script files through the single-file
 * logic of its base class. Up and Down each run their own action list first and then every script.
 * Both directions walk the scripts in the listed order.
 */
using System;
using System.Collections.Generic;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
	public abstract class BatchMigration : StoredProcedureMigration
	{
		private string internalSpName;

		protected override string SpFileName
		{
			get { return internalSpName; }
		}

		protected abstract IEnumerable<string> SpFileNames { get; }

		protected abstract IEnumerable<Action<IDatabase>> UpActions { get; }

		protected abstract IEnumerable<Action<IDatabase>> DownActions { get; }

        public override void Up(IDatabase db)
        {
            foreach (var a in UpActions)
            {
                a(db);
            }

            foreach (var spFileName in SpFileNames)
            {
                // The base method reads SpFileName, which returns this field, so the name must be
                // stored before each base call.
                internalSpName = spFileName;

                base.Up(db);
            }
        }

        public override void Down(IDatabase db)
        {
            foreach (var a in DownActions)
            {
                a(db);
            }

            foreach (var spFileName in SpFileNames)
            {
                internalSpName = spFileName;

                base.Down(db);
            }
        }
	}
}
