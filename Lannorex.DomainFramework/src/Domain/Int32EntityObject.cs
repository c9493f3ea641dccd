/*
 * Base for entities keyed by an int, where a key above zero marks a saved entity. Equals(object)
 * and GetHashCode go through the two-argument Equals/GetHashCode pair, so two instances are equal
 * when their exact runtime types and Ids match.
 */
using System;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Базовая сущность с целочисленным ключом; ключ 0 означает несохраненную сущность.
    /// </summary>
    [Serializable]
    public abstract class Int32EntityObject : IEntityObject<int>
    {
        public virtual int Id { get; set; }

        public virtual string TypeParameter
        {
            get { return GetType().Name; }
        }

        public virtual bool IsCreated
        {
            // Negative keys count as unsaved as well, not only 0.
            get { return Id > 0; }
        }

        public virtual bool IsNew
        {
            get { return !IsCreated; }
        }

        public virtual void IncreaseId()
        {
            // Steps only this instance's own Id, so two new entities at 0 each get 1; no shared
            // counter is consulted.
            Id++;
        }

        /// <summary>
        /// Сущности равны, если у них один тип и один ключ.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as IEntityObject<int>;
            return other != null && Equals(this, other);
        }

        public override int GetHashCode()
        {
            return GetHashCode(this);
        }

        public virtual bool Equals(IEntityObject<int> x, IEntityObject<int> y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.GetType() == y.GetType() && x.Id == y.Id;
        }

        public virtual int GetHashCode(IEntityObject<int> obj)
        {
            return obj == null ? 0 : obj.Id.GetHashCode();
        }
    }
}
