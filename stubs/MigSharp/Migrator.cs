// Stand-in for MigSharp (not served here), written from the calls in 001: finds the migrations of an assembly.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace MigSharp
{
    /// <summary>
    /// Speaks to SQL Server only (System.Data.SqlClient).
    /// </summary>
    public class Migrator
    {
        private readonly string connectionString;

        public Migrator(string connectionString, string providerName, MigrationOptions options)
        {
            if (!providerName.StartsWith("SqlServer", StringComparison.Ordinal) || !options.SupportedProviders.Contains(providerName))
            {
                throw new NotSupportedException("Provider '" + providerName + "' is not supported.");
            }
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Takes the classes marked [MigrationExport] whose number at the end of the class name is at
        /// most <paramref name="timestamp"/>, of the given modules (all when none given), in the order
        /// of that number.
        /// </summary>
        public MigrationBatch FetchMigrationsTo(string assemblyPath, long timestamp, string[] moduleNames)
        {
            var migrations = Assembly.LoadFrom(assemblyPath).GetTypes()
                .Where(t => !t.IsAbstract && typeof(IReversibleMigration).IsAssignableFrom(t))
                .Select(t => new { Type = t, Export = t.GetCustomAttribute<MigrationExportAttribute>() })
                .Where(m => m.Export != null && (moduleNames.Length == 0 || moduleNames.Contains(m.Export.ModuleName)))
                .Select(m => new Migration(long.Parse(Regex.Match(m.Type.Name, @"\d+$").Value), m.Type))
                .Where(m => m.Timestamp <= timestamp)
                .OrderBy(m => m.Timestamp)
                .ToList();

            return new MigrationBatch(connectionString, migrations);
        }
    }
}
