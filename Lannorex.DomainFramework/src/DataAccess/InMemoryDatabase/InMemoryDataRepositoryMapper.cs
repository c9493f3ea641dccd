/*
 * Copies an entity to and from its stored twin of the same type by setting every public, readable,
 * writable, non-indexed instance property from source to target. The property list is read once
 * per closed generic type. The copy is shallow, so reference-valued properties still point at the
 * same objects. SetIdentityField carries the Id assigned on the stored object back to the caller's
 * entity.
 */
using System;
using System.Linq;
using System.Reflection;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.InMemoryDatabase
{
    /// <summary>
    /// Преобразователь хранилища в памяти: хранимый объект - копия сущности того же типа,
    /// так что изменения сущности вне репозитория не меняют хранимые данные до Save.
    /// </summary>
    public class InMemoryDataRepositoryMapper<TEntity, TKey> : IEntityDataRepositoryMapper<TEntity, TEntity>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        private static readonly PropertyInfo[] _properties = typeof(TEntity)
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
            .ToArray();

        public void ToRepositoryEntity(TEntity entity, TEntity repositoryEntity)
        {
            Copy(entity, repositoryEntity);
        }

        public void FromRepositoryEntity(TEntity repositoryEntity, TEntity entity)
        {
            Copy(repositoryEntity, entity);
        }

        public TEntity CreateEntity()
        {
            return new TEntity();
        }

        public TEntity CreateRepositoryEntity()
        {
            return new TEntity();
        }

        public void SetIdentityField(TEntity repositoryEntity, TEntity entity)
        {
            entity.Id = repositoryEntity.Id;
        }

        /// <summary>
        /// Get-only properties are not in the list, so the target keeps its own values for them.
        /// </summary>
        private static void Copy(TEntity source, TEntity target)
        {
            foreach (var property in _properties)
            {
                property.SetValue(target, property.GetValue(source, null), null);
            }
        }
    }
}
