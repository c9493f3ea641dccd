namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Единица работы с источником данных для сущностей типа <typeparamref name="T"/>.
    /// Конкретная единица работы (например, SqlUnitOfWork) несет подключение и транзакцию.
    /// </summary>
    public interface IUnitOfWork<T> where T : class
    {
    }
}
