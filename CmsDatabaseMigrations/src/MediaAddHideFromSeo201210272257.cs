/*
 * Adds a not-nullable Boolean BlockFromSearchEngines column to the MediaContents table as a
 * migration of the Media module.
 */
using System.Data;
using MigSharp;

namespace CmsDatabaseMigrations.Migrations
{
    [MigrationExport(Tag = "Adds BlockFromSearhEngines field to MediaContents table.", ModuleName = "Media")]
    public class MediaAddHideFromSeo201210272257 : IReversibleMigration
    {
        public void Up(IDatabase db)
        {
            var mcTable = db.Tables["MediaContents"];

            // The default of 0 gives every existing row a value, which a not-nullable column added
            // to a filled table requires.
            mcTable.AddNotNullableColumn("BlockFromSearchEngines", DbType.Boolean).HavingDefault(0);
        }

        public void Down(IDatabase db)
        {
        }
    }
}
