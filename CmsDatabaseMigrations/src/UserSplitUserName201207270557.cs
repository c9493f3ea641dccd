/*
 * Users migration that gives the BatchMigration base two stored procedure script names and returns
 * empty lists for its up and down actions.
 */
using System;
using System.Collections.Generic;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Sets default value for Lastname in SPs", ModuleName = "Users")]
    public class UserSplitUserName201207270557 : BatchMigration
    {
        protected override IEnumerable<string> SpFileNames
        {
            get
            {
                // The iterator yields the names lazily in this order, with the create-user script
                // first and the update-user script second.
                yield return "cms_sp_CreateUser201207270557.sql";
                yield return "cms_sp_UpdateUser201207270557.sql";
            }
        }

        protected override IEnumerable<Action<IDatabase>> UpActions
        {
            // A new empty list is built on each read, so this migration supplies no up actions of
            // its own.
            get { return new List<Action<IDatabase>>(); }
        }

        protected override IEnumerable<Action<IDatabase>> DownActions
        {
            get { return new List<Action<IDatabase>>(); }
        }
    }
}
