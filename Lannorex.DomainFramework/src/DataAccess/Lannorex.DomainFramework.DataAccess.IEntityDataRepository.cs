/*
 * Declares the repository contract for one entity type. It covers adding, saving, and removing by
 * entity or by key; lookups of one entity or a queryable set by key, predicate or command; running
 * a command; and the cache mode. The key must be comparable and equatable, which lets
 * implementations order keys, as the in-memory repository does when it takes the largest stored
 * key.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess
{
    /// <summary>
    /// Репозиторий сущностей типа <typeparamref name="TEntity"/>.
    /// </summary>
    public interface IEntityDataRepository<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        void Add(TEntity entityObject);

        void Save(TEntity entityObject);

        void Remove(TEntity entityObject);

        void Remove(TKey id);

        TEntity FindOne(TKey id);

        TEntity FindOne(Expression<Func<TEntity, bool>> expression);

        TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression);

        TEntity FindOne(IEntityCommand<TEntity> command);

        /// <summary>
        /// Results come back as IQueryable, so callers can keep composing query operators on them.
        /// </summary>
        IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression);

        IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression);

        IQueryable<TEntity> Find(IEntityCommand<TEntity> command);

        IQueryable<TEntity> FindAll();

        IQueryable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression);

        void Execute(IEntityCommand<TEntity> command);

        /// <summary>
        /// Режим кэширования данных репозитория.
        /// </summary>
        DataRepositoryCacheOptions CacheOptions { get; }
    }
}
