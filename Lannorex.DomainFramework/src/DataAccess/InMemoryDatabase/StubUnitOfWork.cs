namespace Lannorex.DomainFramework.DataAccess.InMemoryDatabase
{
    /// <summary>
    /// Единица работы хранилища в памяти: подключения и транзакции нет.
    /// </summary>
    public class StubUnitOfWork<T> : IUnitOfWork<T> where T : class
    {
    }
}
