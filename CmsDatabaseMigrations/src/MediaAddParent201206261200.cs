/*
 * Adds a nullable Int32 ParentMediaId column to the Media table, and Down drops that same column
 * so the change can be reversed.
 */
using System;
using MigSharp;
using System.Data;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag="Adds ParentMediaId field to Media table. Needed for sub-folders.",ModuleName="Media")]
    public class MediaAddParent201206261200 : IReversibleMigration
    {
        /// <summary>
        /// Shared by Up and Down so that both name the same column.
        /// </summary>
        private const string NewColumnName = "ParentMediaId";

        public void Up(IDatabase db)
        {
            db.Tables["Media"].AddNullableColumn(NewColumnName, DbType.Int32);
        }

        public void Down(IDatabase db)
        {
            db.Tables["Media"].Columns[NewColumnName].Drop();
        }
    }
}
