/*
 * Checks that the test database has run every migration of the CmsDatabaseMigrations assembly. The
 * names of the concrete IReversibleMigration classes marked with MigrationExportAttribute are
 * compared with the Migration column of MigrationVersions.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using MigSharp;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class MigrationsTests
    {
        private readonly DatabaseFixture _db;

        public MigrationsTests(DatabaseFixture db)
        {
            _db = db;
        }

        [Fact]
        public void Every_exported_migration_is_applied()
        {
            var exported = typeof(CmsDatabaseMigrations.MigrationsConfiguration).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(IReversibleMigration).IsAssignableFrom(t) && t.GetCustomAttribute<MigrationExportAttribute>() != null)
                .Select(t => t.Name);
            var applied = new List<string>();
            using (var connection = new SqlConnection(_db.ConnectionString))
            using (var command = new SqlCommand("SELECT Migration FROM MigrationVersions", connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read()) { applied.Add(reader.GetString(0)); }
                }
            }

            // Except leaves the exported names that have no row, so an empty result means each one
            // was applied. Extra rows do not fail the test.
            Assert.Empty(exported.Except(applied));
            // This one migration must also be among the rows.
            Assert.Contains("ContentSave201303240912", applied);
        }
    }
}
