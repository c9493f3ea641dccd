using System.Collections.Generic;

namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Интерфейс "отслеживателя" измененных полей.
    /// </summary>
    public interface IFieldTracker
    {
        /// <summary>
        /// Выдает коллекцию имен измененных полей.
        /// </summary>
        /// <returns>Коллекция имен измененных полей.</returns>
        IEnumerable<string> GetUpdatedFields();
    }
}
