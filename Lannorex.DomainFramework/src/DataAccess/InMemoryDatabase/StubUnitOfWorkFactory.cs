/*
 * Hands out one StubUnitOfWork per factory instance, whatever transaction flag is passed, and
 * treats joining, commit, rollback and close as no-ops because the in-memory store has no
 * connection.
 */
namespace Lannorex.DomainFramework.DataAccess.InMemoryDatabase
{
    /// <summary>
    /// Фабрика единиц работы для хранилища в памяти; транзакционные операции ничего не делают.
    /// </summary>
    public class StubUnitOfWorkFactory<T> : IUnitOfWorkFactory<T> where T : class
    {
        private readonly StubUnitOfWork<T> _unitOfWork = new StubUnitOfWork<T>();

        public IUnitOfWork<T> Get()
        {
            return _unitOfWork;
        }

        public IUnitOfWork<T> Get(bool withTransaction)
        {
            return _unitOfWork;
        }

        /// <summary>
        /// The given unit of work is ignored; later Get calls still return the factory's own
        /// instance.
        /// </summary>
        public void Join<TMain>(IUnitOfWork<TMain> unitOfWork) where TMain : class
        {
        }

        public void CommitTransaction()
        {
        }

        public void RollbackTransaction()
        {
        }

        public void Close()
        {
        }
    }
}
