using Lannorex.DomainFramework.ValidationService;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Аргументы события перед проверкой сущности; Cancel пропускает проверку.
    /// </summary>
    public class ValidationEntityPreEventArgs<TEntity, TKey> : EntityPreEventArgs<TEntity, TKey>
    {
        /// <summary>
        /// Действие, для которого проверяется сущность.
        /// </summary>
        public ValidationActionType ValidationAction { get; set; }
    }
}
