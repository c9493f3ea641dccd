using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Бизнес-сервис по умолчанию.
    /// </summary>
    /// <typeparam name="TEntity">Тип сущности.</typeparam>
    /// <typeparam name="TKey">Тип ключа сущности.</typeparam>
    internal class DefaultBusinessService<TEntity, TKey> : BaseBusinessService<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
    }
}
