/*
 * Base for entities keyed by a string, where a null or empty Id marks an unsaved entity.
 * IncreaseId replaces the Id with a new Guid in its 32-digit form without hyphens. Equality means
 * the same runtime type and an ordinally equal Id.
 */
using System;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Базовая сущность со строковым ключом; пустая строка означает несохраненную сущность.
    /// </summary>
    [Serializable]
    public abstract class StringEntityObject : IEntityObject<string>
    {
        public virtual string Id { get; set; }

        public virtual string TypeParameter
        {
            get { return GetType().Name; }
        }

        public virtual bool IsCreated
        {
            get { return !string.IsNullOrEmpty(Id); }
        }

        public virtual bool IsNew
        {
            get { return !IsCreated; }
        }

        public virtual void IncreaseId()
        {
            Id = Guid.NewGuid().ToString("N");
        }

        public override bool Equals(object obj)
        {
            var other = obj as IEntityObject<string>;
            return other != null && Equals(this, other);
        }

        public override int GetHashCode()
        {
            return GetHashCode(this);
        }

        public virtual bool Equals(IEntityObject<string> x, IEntityObject<string> y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // The ordinal comparison makes keys that differ only in letter case distinct entities.
            return x.GetType() == y.GetType() && string.Equals(x.Id, y.Id, StringComparison.Ordinal);
        }

        public virtual int GetHashCode(IEntityObject<string> obj)
        {
            // A null Id hashes to 0, which agrees with Equals, since two same-type entities with
            // null Ids compare equal.
            return obj == null || obj.Id == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
