// Stand-in for MigSharp (not served here), written from the calls in 001: what a migration changes.
namespace MigSharp
{
    /// <summary>
    /// Collects a migration's changes; they run in the order given, after its Up returns.
    /// </summary>
    public interface IDatabase
    {
        NamedCollection<Table> Tables { get; }

        void Execute(string query);
    }
}
