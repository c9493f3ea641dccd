namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Базовый преемник бизнес-сервиса.
    /// </summary>
    /// <typeparam name="T">Тип обновляемого события.</typeparam>
    public  abstract class BaseBusinessServiceEventsSuccessor<T> : IBusinessServiceEventsSuccessor<T>
    {
        /// <summary>
        /// Событие создания объекта.
        /// </summary>
        /// <param name="entity">Создаваемый объект.</param>
        public virtual SuccessorResult OnCreating(T entity)
        {
            // Returning SuccessorResult.Default is the no-op answer, so a successor that overrides
            // only the "after" hooks leaves creation to proceed as the service decides.
            return SuccessorResult.Default;
        }

        /// <summary>
        /// Событие созданного объекта.
        /// </summary>
        /// <param name="entity">Созданный объект.</param>
        public virtual void OnCreated(T entity)
        {
        }

        /// <summary>
        /// Событие обновления объекта.
        /// </summary>
        /// <param name="entity">Обновляемый объект.</param>
        public virtual SuccessorResult OnUpdating(T entity)
        {
            // Same default as OnCreating: an override is needed only when the successor must
            // change the outcome of an update.
            return SuccessorResult.Default;
        }

        /// <summary>
        /// Событие обновления объекта.
        /// </summary>
        /// <param name="entity">Обновленный объект.</param>
        public virtual void OnUpdated(T entity)
        {
        }

        /// <summary>
        /// Событие удаления объекта.
        /// </summary>
        /// <param name="entity">Удаляемый объект.</param>
        public virtual SuccessorResult OnDeleting(T entity)
        {
            // Same default for deletion; override this only to influence whether or how the delete
            // goes ahead.
            return SuccessorResult.Default;
        }

        /// <summary>
        /// Событие удаления объекта.
        /// </summary>
        /// <param name="entity">Удаленный объект.</param>
        public virtual void OnDeleted(T entity)
        {
        }

        /// <summary>
        /// Порядок выполнения.
        /// </summary>
        public virtual int Order
        {
            // Every successor that does not override Order shares 0, so their relative order comes
            // only from how the caller sorts equal values.
            get { return 0; }
        }
    }
}
