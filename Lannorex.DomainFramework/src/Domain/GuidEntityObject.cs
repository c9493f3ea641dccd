/*
 * Base for entities keyed by a Guid, where Guid.Empty marks an unsaved entity and IncreaseId
 * assigns a fresh random key. Equals(object) and GetHashCode both go through the two-argument
 * Equals/GetHashCode pair, so two instances are equal when their exact runtime types and Ids
 * match.
 */
using System;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Базовая сущность с ключом Guid; пустой Guid означает несохраненную сущность.
    /// </summary>
    [Serializable]
    public abstract class GuidEntityObject : IEntityObject<Guid>
    {
        public virtual Guid Id { get; set; }

        public virtual string TypeParameter
        {
            get { return GetType().Name; }
        }

        public virtual bool IsCreated
        {
            get { return Id != Guid.Empty; }
        }

        public virtual bool IsNew
        {
            get { return !IsCreated; }
        }

        /// <summary>
        /// Выдает новый ключ (репозиторий вызывает перед добавлением).
        /// </summary>
        public virtual void IncreaseId()
        {
            Id = Guid.NewGuid();
        }

        public override bool Equals(object obj)
        {
            var other = obj as IEntityObject<Guid>;
            return other != null && Equals(this, other);
        }

        public override int GetHashCode()
        {
            return GetHashCode(this);
        }

        public virtual bool Equals(IEntityObject<Guid> x, IEntityObject<Guid> y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            // Comparing GetType() keeps a derived entity unequal to a base one with the same Id.
            // Two unsaved entities of one type, both at Guid.Empty, do compare equal.
            return x.GetType() == y.GetType() && x.Id == y.Id;
        }

        public virtual int GetHashCode(IEntityObject<Guid> obj)
        {
            return obj == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
