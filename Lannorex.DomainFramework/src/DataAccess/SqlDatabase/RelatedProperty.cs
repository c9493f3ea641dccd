using System;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Навигационное свойство в выражении: присоединяемая таблица под псевдонимом и ее
    /// собственные связанные свойства.
    /// </summary>
    public class RelatedProperty
    {
        public RelatedProperty()
        {
            RelatedProperties = new RelatedPropertyCollection();
        }

        public string PropertyName { get; set; }

        public Type PropertyType { get; set; }

        public string Alias { get; set; }

        public RelatedPropertyCollection RelatedProperties { get; private set; }
    }
}
