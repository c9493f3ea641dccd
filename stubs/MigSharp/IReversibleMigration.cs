// Stand-in for MigSharp (not served here), written from the calls in 001: a migration with Up and Down.
namespace MigSharp
{
    public interface IReversibleMigration
    {
        void Up(IDatabase db);

        void Down(IDatabase db);
    }
}
