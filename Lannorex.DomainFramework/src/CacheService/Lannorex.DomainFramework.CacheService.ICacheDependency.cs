using System;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Интерфейс, описывающий очистку кэша провайдера кэширования данных <see cref="EntityDataRepositoryCachedProvider"/> после сохранения данных
    /// </summary>
    /// <typeparam name="TEntity">Тип сущности, объекты которой кэшируются <see cref="EntityDataRepositoryCachedProvider"/></typeparam>
    /// <typeparam name="TKey">Тип ключа сущности <see cref="IEntityObject{TKey}"/></typeparam>
    public interface ICacheDependency<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Выражение очистки кэша по ключу
        /// </summary>
        Action<TKey> ClearByKeyAction { get; }
        
        /// <summary>
        ///  Выражение очистки кэша по обновляемой сущности
        /// </summary>
        Action<TEntity> ClearByEntityAction { get; }
    }
}
