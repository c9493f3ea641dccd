namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Фабрика, выдающая текущую единицу работы для сущностей типа <typeparamref name="T"/>.
    /// </summary>
    public interface IUnitOfWorkFactory<T> where T : class
    {
        /// <summary>
        /// Текущая единица работы без обязательной транзакции.
        /// </summary>
        IUnitOfWork<T> Get();

        /// <summary>
        /// Текущая единица работы; с <paramref name="isNeedTransaction"/> она имеет открытую транзакцию.
        /// </summary>
        IUnitOfWork<T> Get(bool isNeedTransaction);

        /// <summary>
        /// Делает текущей единицу работы, разделяющую подключение и транзакцию заданной.
        /// </summary>
        void Join<TMain>(IUnitOfWork<TMain> unitOfWork) where TMain : class;

        /// <summary>
        /// Фиксирует транзакцию текущей единицы работы.
        /// </summary>
        void CommitTransaction();

        /// <summary>
        /// Откатывает транзакцию текущей единицы работы.
        /// </summary>
        void RollbackTransaction();

        /// <summary>
        /// Освобождает текущую единицу работы, если она не держит незавершенную транзакцию.
        /// </summary>
        void Close();
    }
}
