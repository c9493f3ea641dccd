/*
 * Static registry of cache dependencies between entity types, shared by all instances and guarded
 * by one lock. RegisterTypeDependency stores, under the dependent type, an action that clears the
 * main type's cache. The typed facade's ClearCache and ClearDependency pass their own type to
 * ClearDependentCaches, which runs those actions. Because each action clears through ClearCache,
 * dependencies chain: if A depends on B and B on C, a change to C clears B and then A.
 */
using System;
using System.Collections.Generic;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.CacheService
{
    /// <summary>
    /// Зависимости кэшей между типами сущностей: изменение зависимого типа сбрасывает кэш основного.
    /// </summary>
    public class CacheFacade
    {
        private static readonly object _syncRoot = new object();
        private static readonly Dictionary<Type, List<Action>> _dependencies = new Dictionary<Type, List<Action>>();

        /// <summary>
        /// Кэш <typeparamref name="TEntity"/> сбрасывается при изменении <typeparamref name="TDependentEntity"/>.
        /// </summary>
        public void RegisterTypeDependency<TEntity, TKey, TDependentEntity, TDependentKey>()
            where TEntity : class, IEntityObject<TKey>, new()
            where TKey : IComparable<TKey>, IEquatable<TKey>
            where TDependentEntity : class, IEntityObject<TDependentKey>, new()
            where TDependentKey : IComparable<TDependentKey>, IEquatable<TDependentKey>
        {
            lock (_syncRoot)
            {
                List<Action> actions;
                // Registering the same pair twice adds a second action, so that cache is cleared
                // twice per change.
                if (!_dependencies.TryGetValue(typeof(TDependentEntity), out actions))
                {
                    actions = new List<Action>();
                    _dependencies.Add(typeof(TDependentEntity), actions);
                }
                actions.Add(() =>
                    {
                        var cache = new CacheFacade<TEntity, TKey>();
                        // The facade is built when the clear runs, so the locator is consulted at
                        // change time rather than at registration, and types without a cache
                        // service are skipped.
                        if (cache.CacheIsDefined)
                        {
                            cache.ClearCache();
                        }
                    });
            }
        }

        /// <summary>
        /// Сбрасывает кэши типов, зависящих от <paramref name="changedType"/>.
        /// </summary>
        internal static void ClearDependentCaches(Type changedType)
        {
            List<Action> actions;
            lock (_syncRoot)
            {
                if (!_dependencies.TryGetValue(changedType, out actions))
                {
                    return;
                }
                // The copy is taken under the lock and run outside it. A nested clear or a new
                // registration during the run therefore doesn't modify the list being enumerated,
                // and the lock isn't held while cache services work.
                actions = new List<Action>(actions);
            }
            actions.ForEach(p => p());
        }
    }
}
