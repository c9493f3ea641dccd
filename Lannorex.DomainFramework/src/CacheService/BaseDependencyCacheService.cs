/*
 * Adds tag-based invalidation on top of an abstract key/value client that subclasses supply
 * through ClientGet, ClientStore, ClientRemove and ClientFlushAll. When an entity or a list is
 * stored under a key, each entity's own cache key and its linked-dependency keys become tags. For
 * each tag, a dependency record pointing back to the stored key is written under a tag-derived
 * key. A later store or remove of a key that has such a record then removes the item the record
 * points to. A separate per-type dependency list collects keys registered through AddToDependency,
 * and ClearDependency removes all of them. Work runs under one static lock per closed generic
 * type, and writes and removes run through delegate BeginInvoke when CacheOptions.UseAsyncMethods
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.Common;

namespace Lannorex.DomainFramework.CacheService
{
	/// <summary>
	/// Кеширующий сервис по умолчанию
	/// </summary>
	/// <typeparam name="TEntity">Тип класса сущности</typeparam>
	/// <typeparam name="TKey">Тип primary key</typeparam>
	public abstract class BaseDependencyCacheService<TEntity, TKey> : DefaultCacheService<TEntity, TKey>
		where TEntity : class, IEntityObject<TKey>, new()
		where TKey : IComparable<TKey>, IEquatable<TKey>
	{
		#region Clients

		/// <summary>
		/// Получение объекта из кеша
		/// </summary>
		/// <typeparam name="TStored"> Тип сохраняемый объекта</typeparam>
		/// <param name="cacheKey">Ключ</param>
		/// <returns>Объект из кеша</returns>
		protected abstract TStored ClientGet<TStored>(string cacheKey);

		/// <summary>
		/// Получение сразу нескольких объектов из кеша
		/// </summary>
		/// <typeparam name="TStored">ип сохраняемых объектов</typeparam>
		/// <param name="cacheKey">Ключи</param>
		/// <returns>Словарь результатов выборки</returns>
		protected abstract IDictionary<string, TStored> ClientGet<TStored>(IEnumerable<string> cacheKey);

		/// <typeparam name="TStored"> Тип сохраняемый объекта</typeparam>
		/// <param name="mode">Режим сохранения</param>
		/// <param name="cacheKey">Ключ</param>
		/// <param name="cachedObject">Сохраняемый объект</param>
		/// <param name="absoluteExpiration">Фиксированное время жизни данных в кеше</param>
		/// <param name="slidingExpiration">Скользящее время жизни данных в кеше</param>
		protected abstract bool ClientStore<TStored>(CacheStoreMode mode, string cacheKey, TStored cachedObject, DateTime absoluteExpiration, TimeSpan slidingExpiration);
		
		/// <typeparam name="TStored">Тип сохраняемого объекта</typeparam>
		/// <param name="cacheKey">Ключ</param>
		/// <returns>Результат удаления объекта из кеша</returns>
		protected abstract bool ClientRemove<TStored>(string cacheKey);
		
		protected abstract void ClientFlushAll();
		#endregion

		#region Overrides of DefaultCacheService<long,TEntity>

		/// <summary>
		/// Calls the base first, which forwards to the successor, then does a read-modify-write of
		/// this layer's dependency list under the lock. The tag is appended without a duplicate
		/// check, so registering the same key twice lists it twice.
		/// </summary>
		public override void AddToDependency(string cacheKey)
		{
			base.AddToDependency(cacheKey);

			lock (_syncRoot)
			{
				// The list key is built from a default-constructed TEntity, the same way
				// InternalClearDependency builds it, so both methods read and write the same
				// entry.
				var key = _cacheKeyService.GenerateDependencyCacheKey(new TEntity());
				var cacheItem = ClientGet<EntityCacheItem<TEntity>>(key);

				if (cacheItem != null)
				{
					if (cacheItem.Dependency == null)
					{
						cacheItem.Dependency = new List<EntityCacheItemDependency>();
					}

					cacheItem.Dependency.Add(new EntityCacheItemDependency { Tag = cacheKey });
				}
				else
				{
					var dependency = new List<EntityCacheItemDependency>
					                 	{
					                 		new EntityCacheItemDependency
					                 			{
					                 				Tag = cacheKey
					                 			}
					                 	};

					// A new list item carries only Dependency; Key and Entity stay unset.
					cacheItem = new EntityCacheItem<TEntity>
					            	{
					            		Dependency = dependency
					            	};
				}

				ClientStore(CacheStoreMode.Set, key, cacheItem, CacheOptions.AbsoluteExpiration,
				            CacheOptions.SlidingExpiration);
			}
		}

		/// <summary>
		/// The entity argument is used only by the successor chain; locally the whole registered
		/// list is cleared.
		/// </summary>
		public override void ClearDependency(TEntity entityObject)
		{
			base.ClearDependency(entityObject);
			InternalClearDependency();
		}

		/// <summary>
		/// Same as the entity overload: the id only reaches the successor, and locally every
		/// registered key is removed.
		/// </summary>
		public override void ClearDependency(TKey id)
		{
			base.ClearDependency(id);
			InternalClearDependency();
		}

		protected override void DirectAddItemToCache(string cacheKey, TEntity entityObject)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");
			Guard.ArgumentNotNull(entityObject, "entityObject");

			lock (_syncRoot)
			{
				// Invalidating before storing removes items whose dependency record names this key
				// as a tag, so readers don't keep data built on the old value.
				Invalidate(new[] { cacheKey });

				var entityCache = new List<TEntity>{entityObject};

				// The entity's own key comes first, followed by its linked-dependency keys;
				// CreateDependency drops duplicates and the tag equal to cacheKey.
				var tags = new[]{_cacheKeyService.GenerateCacheKey(entityObject)}.Concat(
					_cacheKeyService.GenerateCacheKeysForLinkedDependency(entityObject));

				var dependency = CreateDependency(cacheKey, tags);

				var cacheItem = new EntityCacheItem<TEntity>
				                	{
				                		Key = cacheKey,
				                		Entity = entityCache,
				                		Dependency = dependency
				                	};

				InternalAddCacheItemToCache(cacheKey, cacheItem);
			}
		}

		protected override void DirectAddListToCache(string cacheKey, IList<TEntity> entityObjects)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");
			Guard.ArgumentNotNull(entityObjects, "entityObjects");

			lock(_syncRoot)
			{
				// Every entity in the list contributes its tags, so changing any one of them later
				// evicts the whole list under cacheKey.
				Invalidate(new[] {cacheKey});

				var tags =
					entityObjects.Select(p => _cacheKeyService.GenerateCacheKey(p)).Concat(
						entityObjects.SelectMany(p => _cacheKeyService.GenerateCacheKeysForLinkedDependency(p)));

				var dependency = CreateDependency(cacheKey, tags);

				var cacheItem = new EntityCacheItem<TEntity>
				                	{
				                		Key = cacheKey,
				                		Entity = entityObjects,
				                		Dependency = dependency
				                	};

				InternalAddCacheItemToCache(cacheKey, cacheItem);
			}

		}

		/// <summary>
		/// Returns the first element of the stored list, or null when the key is missing or holds
		/// an empty list.
		/// </summary>
		protected override TEntity DirectGetFromCache(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			TEntity result = default(TEntity);
			IList<TEntity> objects;
			lock(_syncRoot)
			{
				objects = InternalGet(cacheKey);

				if (objects != null && objects.Count > 0)
				{
					result = objects[0];
				}
			}

			return result;
		}

		protected override IList<TEntity> DirectGetListFromCache(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			IList<TEntity> result;
			lock (_syncRoot)
			{
				result = InternalGet(cacheKey);
			}

			return result;
		}

		/// <summary>
		/// The item is removed first, then anything that depended on this key as a tag is
		/// invalidated; the remove may still be in flight when async methods are on.
		/// </summary>
		protected override void DirectRemoveItemFromCache(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			lock(_syncRoot)
			{
				InternalRemoveCacheItemFromCache<EntityCacheItem<TEntity>>(cacheKey);
				Invalidate(new[] {cacheKey});
			}
		}

		protected override void DirectClearCache()
		{
			lock (_syncRoot)
			{
				ClientFlushAll();
			}
		}
		#endregion

		#region helper methods (private)

		/// <summary>
		/// Removes every key registered through AddToDependency, then the list entry itself;
		/// nothing happens when the list or its Dependency is missing.
		/// </summary>
		private void InternalClearDependency()
		{
			lock (_syncRoot)
			{
				var key = _cacheKeyService.GenerateDependencyCacheKey(new TEntity());
				var cacheItem = ClientGet<EntityCacheItem<TEntity>>(key);

				if (cacheItem != null && cacheItem.Dependency != null)
				{
					// The tags are copied into an array so the removals below don't run against
					// the live Dependency collection.
					var cacheKeys = cacheItem.Dependency.Select(p => p.Tag).ToArray();

					// Удалить распространенные по другы ключикам метки, и сами метки
					foreach (var cacheKey in cacheKeys)
					{
						InternalRemoveCacheItemFromCache<EntityCacheItem<TEntity>>(cacheKey);
					}

					InternalRemoveCacheItemFromCache<string>(key);
				}
			}
		}

		/// <summary>
		/// Example: cacheKey "L" with tags e1, e2, e1, L. Distinct gives e1, e2, L, and the filter
		/// drops L. Two records with Tag "L" are then written under the tag keys for e1 and e2, and
		/// a two-item list is returned. With no usable tags, the method returns null instead of an
		/// empty list.
		/// </summary>
		private IList<EntityCacheItemDependency> CreateDependency(string cacheKey, IEnumerable<string> tags)
		{
			IList<EntityCacheItemDependency> dependency = null;

			if (tags != null)
			{
				dependency = new List<EntityCacheItemDependency>();
				tags = tags.Distinct();
				foreach (var tag in tags.Where(p => !p.Equals(cacheKey, StringComparison.OrdinalIgnoreCase)))
				{
					var tagCacheItem = new EntityCacheItemDependency
					                   	{
					                   		Tag = cacheKey,
					                   		TagVersion = DateTime.UtcNow.Ticks
					                   	};

					InternalAddDependencyTagToCache(_cacheKeyService.GenerateDependencyCacheKeyTag(tag), tagCacheItem);
					dependency.Add(tagCacheItem);
				}
			}

			return dependency != null && dependency.Count > 0 ? dependency : null;
		}

		/// <summary>
		/// For each given key, reads the record stored under its tag-derived key in one batch call
		/// and removes the entity item whose key the record holds.
		/// </summary>
		private void Invalidate(IEnumerable<string> tags)
		{
			if (tags != null)
			{
				var items = ClientGet<EntityCacheItemDependency>(tags.Select(p => _cacheKeyService.GenerateDependencyCacheKeyTag(p)));
				foreach (var cacheItem in items)
				{
					ClientRemove<EntityCacheItem<TEntity>>(cacheItem.Value.Tag);
				}
			}
		}

		/// <summary>
		/// An entry that exists but holds a null or empty Entity list is reported as null, the same
		/// as a miss.
		/// </summary>
		private IList<TEntity> InternalGet(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			IList<TEntity> entities = null;
			var result = ClientGet<EntityCacheItem<TEntity>>(cacheKey);

			if (result != null)
			{
				if (result.Entity != null
					&& result.Entity.Count > 0)
				{
					entities = result.Entity;
				}
			}

			return entities;
		}

		/// <summary>
		/// Uses an add-lock protocol. It first tries to Add a short-lived lock tag for cacheKey,
		/// which expires after TagAddExpiration. The item is written, and the tag removed, only
		/// when that Add succeeds. A concurrent writer that finds the tag already present skips its
		/// write, and the delegate reports true either way.
		/// </summary>
		private void InternalAddCacheItemToCache(string cacheKey, EntityCacheItem<TEntity> cacheItem)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");
			Guard.ArgumentNotNull(cacheItem, "entityObject");

			AsyncAddToCache del = (mode, key, item) =>
			                      	{
			                      		var tag = _cacheKeyService.GenerateAddCacheKyeTag(cacheKey);

			                      		if (ClientStore(CacheStoreMode.Add, tag, LockedOnAddValue,
			                      		                DateTime.Now.Add(CacheOptions.TagAddExpiration),
			                      		                System.Web.Caching.Cache.NoSlidingExpiration))
			                      		{
			                      			ClientStore(mode, cacheKey, cacheItem, CacheOptions.AbsoluteExpiration,
			                      			            CacheOptions.SlidingExpiration);
			                      			ClientRemove<string>(tag);
			                      		}

			                      		return true;
			                      	};

			// With async methods on, the store runs on a thread-pool thread and the caller returns
			// before it completes, even though it is under the lock.
			if (CacheOptions.UseAsyncMethods)
			{
				del.BeginInvoke(CacheStoreMode.Set, cacheKey, cacheItem, InternalAddCacheItemToCacheCallback, null);
			}
			else
			{
				del.Invoke(CacheStoreMode.Set, cacheKey, cacheItem);
			}
		}

		private static void InternalAddCacheItemToCacheCallback(IAsyncResult result)
		{
			Guard.ArgumentNotNull(result, "result");

			var del = result.AsyncState as AsyncAddToCache;

			if (del != null)
			{
				del.EndInvoke(result);
			}
		}

		/// <summary>
		/// Dependency records use TagSlidingExpiration rather than the item sliding expiration, so
		/// tag records can outlive or expire apart from the items they point to.
		/// </summary>
		private void InternalAddDependencyTagToCache(string cacheKey, EntityCacheItemDependency dependency)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			var del = new AsyncAddDependencyToCache(ClientStore);

			if (CacheOptions.UseAsyncMethods)
			{
				del.BeginInvoke(CacheStoreMode.Set, cacheKey, dependency, CacheOptions.AbsoluteExpiration,
				                CacheOptions.TagSlidingExpiration, InternalAddDependencyTagToCacheCallback, null);
			}
			else
			{
				del.Invoke(CacheStoreMode.Set, cacheKey, dependency, CacheOptions.AbsoluteExpiration,
				           CacheOptions.TagSlidingExpiration);
			}
		}

		private static void InternalAddDependencyTagToCacheCallback(IAsyncResult result)
		{
			Guard.ArgumentNotNull(result, "result");

			var del = result.AsyncState as AsyncAddDependencyToCache;

			if (del != null)
			{
				del.EndInvoke(result);
			}
		}

		/// <summary>
		/// The type argument selects which ClientRemove instantiation runs; the remove is
		/// synchronous or queued depending on UseAsyncMethods.
		/// </summary>
		private void InternalRemoveCacheItemFromCache<TStored>(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			var del = new AsyncRemoveFromCache(ClientRemove<TStored>);

			if (CacheOptions.UseAsyncMethods)
			{
				del.BeginInvoke(cacheKey, InternalRemoveCacheItemFromCacheCallback, null);
			}
			else
			{
				del.Invoke(cacheKey);
			}

		}

		private static void InternalRemoveCacheItemFromCacheCallback(IAsyncResult result)
		{
			Guard.ArgumentNotNull(result, "result");

			var del = result.AsyncState as AsyncRemoveFromCache;

			if (del != null)
			{
				del.EndInvoke(result);
			}

		}
		#endregion

		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each TEntity/TKey pair
		/// has its own lock and key service.
		/// </summary>
		private static readonly object _syncRoot = new Object();
		private static readonly ICacheKeyService _cacheKeyService = new CacheKeyFacade();
		protected static readonly string DependencyCacheKey = "{1}_dependencyList_{0}";
	}
}
