namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Обработчик событий бизнес-сервиса, зарегистрированный в локаторе для типа сущности.
    /// </summary>
    public interface IBusinessServiceEventsSuccessor<T>
    {
        SuccessorResult OnCreating(T entity);

        void OnCreated(T entity);

        SuccessorResult OnUpdating(T entity);

        void OnUpdated(T entity);

        SuccessorResult OnDeleting(T entity);

        void OnDeleted(T entity);

        /// <summary>
        /// Порядок вызова среди обработчиков.
        /// </summary>
        int Order { get; }
    }
}
