namespace Lannorex.DomainFramework.BusinessService
{
    /// <summary>
    /// Перечисление, определяющее направление сортировки (по возрастанию или по убыванию).
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Сортировка по возрастанию.
        /// </summary>
        Ascending,
        /// <summary>
        /// Сортировка по убыванию.
        /// </summary>
        Descending
    }
}
