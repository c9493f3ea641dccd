/*
 * Keeps one entry per alias, merging any later entry into the existing one so the join tree has no
 * repeats. AddCollection feeds each item back through the merging Add.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Связанные свойства без повторов: свойство с уже известным псевдонимом сливается
    /// с имеющимся, чтобы таблица присоединялась один раз.
    /// </summary>
    public class RelatedPropertyCollection : Collection<RelatedProperty>
    {
        /// <summary>
        /// Because this hides the base Add with `new`, only calls made through this type merge.
        /// Aliases match ordinally, and two null aliases also match. On a match, the incoming
        /// property's name and type are dropped and only its children are kept.
        /// </summary>
        public new void Add(RelatedProperty relatedProperty)
        {
            var existing = this.FirstOrDefault(p => string.Equals(p.Alias, relatedProperty.Alias, StringComparison.Ordinal));
            if (existing == null)
            {
                base.Add(relatedProperty);
            }
            else
            {
                existing.RelatedProperties.AddCollection(relatedProperty.RelatedProperties);
            }
        }

        public void AddCollection(RelatedPropertyCollection collection)
        {
            if (collection != null)
            {
                foreach (var item in collection)
                {
                    Add(item);
                }
            }
        }
    }
}
