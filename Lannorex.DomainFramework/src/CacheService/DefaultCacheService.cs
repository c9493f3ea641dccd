/*
 * Chains cache layers: each instance stores data through its abstract Direct* methods and forwards
 * to an optional successor set by SetSuccessor. Writes and removes go to this layer first and then
 * to the successor. Reads ask the successor first, and on a miss read this layer and copy any hit
 * into the successor. ClearCache clears the successor before this layer, and the dependency
 * methods here only forward. The entity type parameter is captured once per closed type from a
 * default-constructed TEntity.
 */
using System;
using System.Web.Caching;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Domain;
using System.Collections.Generic;
using Lannorex.DomainFramework.Common;

namespace Lannorex.DomainFramework.CacheService
{
	/// <summary>
	/// Реалзация кеширующего сервиса по умолчанию
	/// </summary>
	/// <typeparam name="TEntity">Тип класса сущности</typeparam>
	/// <typeparam name="TKey">Тип Id объекта</typeparam>
	public abstract class DefaultCacheService<TEntity, TKey> : IEntityCacheService<TEntity, TKey>, IEntityCacheServiceElement
		where TEntity : class, IEntityObject<TKey>, new() 
		where TKey: IComparable<TKey>, IEquatable<TKey>
	{
		/// <summary>
		/// Stays null until SetSuccessor is called, which makes this instance the last layer in the
		/// chain.
		/// </summary>
		private IEntityCacheService<TEntity, TKey> _successor;
		private static readonly string _typeParameter;

		/// <summary>
		/// Значение метки блокировки при добавлении в кеш
		/// </summary>
		protected static readonly string LockedOnAddValue;

		/// <summary>
		/// Runs once per closed generic type and needs TEntity's parameterless constructor to yield
		/// a usable TypeParameter.
		/// </summary>
		static DefaultCacheService()
		{
			var entity = new TEntity();
			_typeParameter = entity.TypeParameter;
			LockedOnAddValue = "locked";
		}

		/// <summary>
		/// Тип
		/// </summary>
		protected string TypeParameter
		{
			get { return _typeParameter; }
		}

		/// <summary>
		/// Следующий объект
		/// </summary>
		protected internal IEntityCacheService<TEntity, TKey> Successor
		{
			get { return _successor; }
		}

		/// <summary>
		/// CacheServiceOptions.
		/// </summary>
		public CacheServiceOptions CacheOptions { get; set; }

		/// <summary>
		/// Сериализует элемент и добавляет в кеш
		/// </summary>
		/// <param name="cacheKey">Ключ</param>
		/// <param name="entityObject">Сериализуемый объект</param>
		public virtual void AddItemToCache(string cacheKey, TEntity entityObject)
		{
			// Arguments are checked before any layer is touched, so a bad call writes nothing
			// anywhere in the chain.
			Guard.ArgumentNotNull(entityObject, "entityObject");
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			DirectAddItemToCache(cacheKey, entityObject);

			if (Successor != null)
			{
				Successor.AddItemToCache(cacheKey, entityObject);
			}
		}

		/// <summary>
		/// Сериализует список и добавляет в кеш
		/// </summary>
		/// <param name="cacheKey">Ключ</param>
		/// <param name="entityObjects">Сериализуемый список</param>
		public virtual void AddListToCache(string cacheKey, IList<TEntity> entityObjects)
		{
			Guard.ArgumentNotNull(entityObjects, "entityObject");
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			DirectAddListToCache(cacheKey, entityObjects);

			if (Successor != null)
			{
				Successor.AddListToCache(cacheKey, entityObjects);
			}
		}

		/// <summary>
		/// Извлекает десериализованный объект из кеша.
		/// </summary>
		/// <param name="cacheKey">Ключ</param>
		/// <returns>Десериализованный объект. Null если объект не найден.</returns>
		public virtual TEntity GetFromCache(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			TEntity cached = default(TEntity);
			// The successor is treated as the faster layer and is consulted before this one.
			if (Successor != null)
			{
				cached = Successor.GetFromCache(cacheKey);
			}

			// Null is the only miss signal; a successor hit skips this layer entirely.
			if(cached == null)
			{
				cached = DirectGetFromCache(cacheKey);

				if (cached != null)
				{
					if (Successor != null)
					{
						// A hit in this layer is copied back into the successor so the next read
						// finds it there.
						Successor.AddItemToCache(cacheKey, cached);
					}
				}
			}

			return cached;
		}

		/// <summary>
		/// Извлекает десериализованый список из кеша
		/// </summary>
		/// <param name="cacheKey">Ключ</param>
		/// <returns>Десериализованный объект. Null если объект не найден.</returns>
		public virtual IList<TEntity> GetListFromCache(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			IList<TEntity> cached = null;
			if (Successor != null)
			{
				cached = Successor.GetListFromCache(cacheKey);
			}

			// Only null counts as a miss here, so an empty list returned by the successor is
			// passed through unchanged.
			if (cached == null)
			{
				cached = DirectGetListFromCache(cacheKey);
				if (cached != null)
				{
					if (Successor != null)
					{
						Successor.AddListToCache(cacheKey, cached);
					}
				}
			}

			return cached;
		}

		public virtual void RemoveItemFromCache(string cacheKey)
		{
			Guard.ArgumentNotEmpty(cacheKey, "cacheKey");

			DirectRemoveItemFromCache(cacheKey);

			if (Successor != null)
			{
				Successor.RemoveItemFromCache(cacheKey);
			}
		}

		/// <summary>
		/// The successor is cleared before this layer, the reverse of the write order.
		/// </summary>
		public virtual void ClearCache()
		{
			if (Successor != null)
			{
				Successor.ClearCache();
			}

			DirectClearCache();
		}

		/// <summary>
		/// Subclasses override this and call it first, so the successor is registered before the
		/// local list.
		/// </summary>
		public virtual void AddToDependency(string cacheKey)
		{
			if (Successor != null)
			{
				Successor.AddToDependency(cacheKey);
			}
		}

		public virtual void ClearDependency(TEntity entityObject)
		{
			if (Successor != null)
			{
				Successor.ClearDependency(entityObject);
			}
		}

		public virtual void ClearDependency(TKey id)
		{
			if (Successor != null)
			{
				Successor.ClearDependency(id);
			}
		}

		/// <summary>
		/// Replaces any earlier successor; calling it with null ends the chain at this instance.
		/// </summary>
		public virtual void SetSuccessor(IEntityCacheService<TEntity, TKey> successor)
		{
			_successor = successor;
		}

		#region Direct methods

		protected abstract void DirectAddItemToCache(string cacheKey, TEntity entityObject);

		protected abstract void DirectAddListToCache(string cacheKey, IList<TEntity> entityObjects);

		protected abstract TEntity DirectGetFromCache(string cacheKey);

		protected abstract IList<TEntity> DirectGetListFromCache(string cacheKey);

		protected abstract void DirectRemoveItemFromCache(string cacheKey);

		protected abstract void DirectClearCache();
		#endregion

		/// <summary>
		/// Exposes the stored entries for inspection; each subclass decides how it lists them.
		/// </summary>
		public abstract IEnumerable<CacheItemView> CacheItems { get; }


		#region Nested type: AsyncAddDependencyToCache

		/// <summary>
		/// Its signature matches ClientStore for dependency records, so the method can be wrapped
		/// and run through BeginInvoke.
		/// </summary>
		protected delegate bool AsyncAddDependencyToCache(CacheStoreMode mode, string cacheKey,
			EntityCacheItemDependency dependency, DateTime absoluteExpiration, TimeSpan slidingExpiration);

		#endregion

		#region Nested type: AsyncAddToCache

		protected delegate bool AsyncAddToCache(CacheStoreMode mode, string cacheKey, EntityCacheItem<TEntity> cacheitem);

		#endregion

		#region Nested type: AsyncRemoveFromCache

		/// <summary>
		/// Its signature matches ClientRemove, so removals can be queued asynchronously in the same
		/// way as stores.
		/// </summary>
		protected delegate bool AsyncRemoveFromCache(string cacheKey);

		#endregion
	}

}
