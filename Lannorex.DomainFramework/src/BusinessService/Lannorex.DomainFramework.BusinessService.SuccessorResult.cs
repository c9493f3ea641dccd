using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Статус последней операции сохранения сущности
    /// </summary>
    public enum SuccessorResult
    {
        /// <summary>
        /// Нет результата
        /// </summary>
        Default,
       
        /// <summary>
        /// Отмена
        /// </summary>
        Cancel,

        /// <summary>
        /// Сущность добавлена
        /// </summary>
        Add,

        /// <summary>
        /// Сущность сохранена(обновлена)
        /// </summary>
        Save,

        /// <summary>
        /// Сущность удалена
        /// </summary>
        Delete
    }
}
