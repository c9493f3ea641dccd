/*
 * Contract for adding, saving, removing and querying one entity type keyed by TKey;
 * BusinessServiceFacade implements it and resolves its inner implementation from the locator.
 * Lookups go by key, by predicate expression (optionally with a select expression) or by an
 * IEntityCommand. Execute runs a command without returning entities.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Бизнес-сервис сущностей типа <typeparamref name="TEntity"/>.
    /// </summary>
    public interface IEntityBusinessService<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        void Add(TEntity entityObject);

        void Save(TEntity entityObject);

        void Remove(TEntity entityObject);

        /// <summary>
        /// Removes by key alone, for callers that hold no loaded entity.
        /// </summary>
        void Remove(TKey id);

        TEntity FindOne(TKey id);

        TEntity FindOne(Expression<Func<TEntity, bool>> expression);

        /// <summary>
        /// selectExpression returns object, so it may name a single member or build a new object,
        /// and the resulting shape is left to the implementation.
        /// </summary>
        TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression);

        TEntity FindOne(IEntityCommand<TEntity> command);

        IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression);

        IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression);

        IEnumerable<TEntity> Find(IEntityCommand<TEntity> command);

        IEnumerable<TEntity> FindAll();

        IEnumerable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression);

        void Execute(IEntityCommand<TEntity> command);
    }
}
