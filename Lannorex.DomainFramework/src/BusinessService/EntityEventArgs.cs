using System;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Аргументы события, возникающего после действия над сущностью.
    /// </summary>
    public class EntityEventArgs<TEntity, TKey> : EventArgs
    {
        /// <summary>
        /// Сущность, над которой выполняется действие.
        /// </summary>
        public TEntity Entity { get; set; }

        /// <summary>
        /// Ключ сущности (для удаления по ключу, когда сущность не загружена).
        /// </summary>
        public TKey Id { get; set; }
    }
}
