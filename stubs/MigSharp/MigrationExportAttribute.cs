// Stand-in for MigSharp (not served here), written from the calls in 001: marks a class as a migration to run.
using System;

namespace MigSharp
{
    /// <summary>
    /// Marks a migration class that the migrator finds and runs; both values are labels only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MigrationExportAttribute : Attribute
    {
        public string Tag { get; set; }

        public string ModuleName { get; set; }
    }
}
