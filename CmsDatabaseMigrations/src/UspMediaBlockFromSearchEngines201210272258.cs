/*
 * Media migration that gives the BatchMigration base four stored procedure script names and
 * returns empty lists for its up and down actions.
 */
using System;
using System.Collections.Generic;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Updates procedures for blocking media from search engines.", ModuleName = "Media")]
    public class UspMediaBlockFromSearchEngines201210272258 : BatchMigration
    {
        protected override IEnumerable<string> SpFileNames
        {
            get
            {
                // The names are yielded lazily, one per step of the enumeration, in this fixed
                // order: add-many, save, file select-one, then select-all.
                yield return "cms_sp_MediaContentAddMany201210272257.sql";
                yield return "cms_sp_MediaContentSave201210272257.sql";
                yield return "cms_sp_MediaFileSelectOne201210272257.sql";
                yield return "cms_sp_MediaContentSelectAll201210272257.sql";
            }
        }

        protected override IEnumerable<Action<IDatabase>> UpActions
        {
            // A new empty list is built on each read, so this migration supplies no up actions,
            // and DownActions below does the same.
            get { return new List<Action<IDatabase>>(); }
        }

        protected override IEnumerable<Action<IDatabase>> DownActions
        {
            get { return new List<Action<IDatabase>>(); }
        }
    }
}
