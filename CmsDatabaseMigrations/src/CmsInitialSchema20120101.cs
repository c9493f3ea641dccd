namespace CmsDatabaseMigrations.Migrations
{
    using System;
    using System.Collections.Generic;
    using MigSharp;

    /// <summary>
    /// The first migration: tables as they stood before every other migration, the procedures no
    /// later script creates, and the rows a new install needs. Its 8-digit number sorts before all
    /// the others.
    /// </summary>
    [MigrationExport(ModuleName = "Initial schema, procedures and first data", Tag = "Initial")]
    public class CmsInitialSchema20120101 : BatchMigration
    {
        protected override IEnumerable<string> SpFileNames
        {
            get
            {
                yield return "CmsInitialSchema20120101.sql";
                yield return "CmsInitialProcedures20120101.sql";
                yield return "CmsInitialData20120101.sql";
            }
        }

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
