/*
 * Replaces the page select-one, add and save procedures by running their bundled scripts in the
 * listed order, with no table changes in either direction.
 */
using System;
using System.Collections.Generic;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Module", Tag = "Updates cms_sp_PageSelectOne, cms_sp_PageAdd and cms_sp_PageSave procedures. Added PageKey")]
    public class UspPageSelectOne201309091413 : BatchMigration
    {
        protected override IEnumerable<string> SpFileNames
        {
            get
            {
                // Yield order is the order the scripts are run in.
                yield return "cms_sp_PageSelectOne201309091413.sql";
                // The add script runs before the save script even though its file timestamp is
                // later, so the yield order, not the file names, sets the run order.
                yield return "cms_sp_PageAdd201309091520.sql";
                yield return "cms_sp_PageSave201309091515.sql";
            }
        }

        /// <summary>
        /// Only procedures change here; no table actions run.
        /// </summary>
        protected override IEnumerable<Action<IDatabase>> UpActions
        {
            get { return new List<Action<IDatabase>>(); }
        }

        /// <summary>
        /// Also empty, so reverting this step changes no table.
        /// </summary>
        protected override IEnumerable<Action<IDatabase>> DownActions
        {
            get { return new List<Action<IDatabase>>(); }
        }
    }
}
