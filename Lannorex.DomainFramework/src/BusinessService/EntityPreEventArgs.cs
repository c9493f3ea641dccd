namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Аргументы события, возникающего до действия над сущностью; обработчик может отменить действие.
    /// </summary>
    public class EntityPreEventArgs<TEntity, TKey> : EntityEventArgs<TEntity, TKey>
    {
        /// <summary>
        /// Отменить действие.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
