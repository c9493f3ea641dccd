using System;
using System.Collections.Generic;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Интерфейс объекта сущности предметной области.
    /// </summary>
    public interface IEntityObject<TKey> : IEntityObject, IEqualityComparer<IEntityObject<TKey>>
        where TKey: IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Получает или задает идентификатор сущности.
        /// </summary>
        TKey Id { get; set; }

        /// <summary>
        /// Увеличивает идентификатор сущности.
        /// </summary>
        void IncreaseId();
    }
}
