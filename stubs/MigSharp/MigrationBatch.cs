// Stand-in for MigSharp (not served here), written from the calls in 001: runs the pending migrations.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace MigSharp
{
    public class MigrationBatch
    {
        private readonly string connectionString;
        private readonly IList<Migration> migrations;

        internal MigrationBatch(string connectionString, IList<Migration> migrations)
        {
            this.connectionString = connectionString;
            this.migrations = migrations;
        }

        /// <summary>
        /// Runs Up of each migration whose number is not yet in the table MigrationVersions, each in
        /// its own transaction together with the row that records it; stops at the first failure.
        /// </summary>
        public void Execute()
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                Run(connection, null, c => c.CommandText = "IF OBJECT_ID(N'MigrationVersions', N'U') IS NULL CREATE TABLE MigrationVersions (Timestamp bigint NOT NULL PRIMARY KEY, Migration nvarchar(255) NOT NULL, Applied datetime NOT NULL)");

                var applied = new HashSet<long>();
                using (var command = new SqlCommand("SELECT Timestamp FROM MigrationVersions", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read()) { applied.Add(reader.GetInt64(0)); }
                }

                foreach (var migration in migrations)
                {
                    if (applied.Contains(migration.Timestamp)) { continue; }

                    var db = new Database();
                    using (var transaction = connection.BeginTransaction())
                    {
                        // Only IReversibleMigration types run in this stub, and a migration
                        // implementing just IMigration fails the cast. MigSharp runs any
                        // IMigration.
                        try
                        {
                            ((IReversibleMigration)Activator.CreateInstance(migration.Type)).Up(db);
                            foreach (var fill in db.Commands) { Run(connection, transaction, fill); }
                            Run(connection, transaction, c =>
                            {
                                c.CommandText = "INSERT INTO MigrationVersions (Timestamp, Migration, Applied) VALUES (@timestamp, @migration, @applied)";
                                c.Parameters.Add("@timestamp", SqlDbType.BigInt).Value = migration.Timestamp;
                                c.Parameters.Add("@migration", SqlDbType.NVarChar, 255).Value = migration.Type.Name;
                                c.Parameters.Add("@applied", SqlDbType.DateTime).Value = DateTime.UtcNow;
                            });
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            transaction.Rollback();
                            throw new InvalidOperationException("Migration " + migration.Type.Name + " failed: " + e.Message, e);
                        }
                    }
                }
            }
        }

        private static void Run(SqlConnection connection, SqlTransaction transaction, Action<SqlCommand> fill)
        {
            using (var command = new SqlCommand { Connection = connection, Transaction = transaction })
            {
                fill(command);
                command.ExecuteNonQuery();
            }
        }
    }
}
