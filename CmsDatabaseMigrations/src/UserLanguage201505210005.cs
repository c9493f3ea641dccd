/*
 * Adds a nullable Locale string column of size 50 to the Users table, then runs six user procedure
 * scripts. On rollback the column is dropped before the scripts' down batches run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(ModuleName = "Users", Tag = "Language")]
    public class UserLanguage201505210005: BatchMigration
    {
        /// <summary>
        /// BatchMigration runs this before any script, so the column already exists when the six
        /// procedure scripts are applied.
        /// </summary>
        private static Action<IDatabase> AlterUsersTable = d =>
            d.Tables["Users"].AddNullableColumn("Locale", DbType.String).OfSize(50);

        protected override IEnumerable<string> SpFileNames
        {
            get
            {
                // The scripts are applied in this order on both upgrade and rollback, and in each
                // direction they run after the column action.
                yield return "cms_sp_CreateUser201505210005.sql";
                yield return "cms_sp_UpdateUser201505210005.sql";
                yield return "cms_sp_GetUserForManagement201505210005.sql";
                yield return "cms_sp_GetUsersForManagement201505210005.sql";
                yield return "cms_sp_UserGetByEmail201505210005.sql";
                yield return "cms_sp_GetUserAndUserGroups201505210005.sql";
            }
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
            // Down reverts the procedures through their "down" scripts and drops the column.
            get { return new List<Action<IDatabase>> { d => d.Tables["Users"].Columns["Locale"].Drop() }; }
        }
    }
}
