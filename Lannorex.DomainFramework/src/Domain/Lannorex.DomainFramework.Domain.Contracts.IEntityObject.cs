namespace Lannorex.DomainFramework.Domain
{
    /// <summary>
    /// Интерфейс объекта сущности предметной области без типа ключа.
    /// </summary>
    public interface IEntityObject
    {
        /// <summary>
        /// Имя типа сущности (используется в ключах кэша и контекста).
        /// </summary>
        string TypeParameter { get; }

        /// <summary>
        /// Сущность еще не сохранена в репозитории.
        /// </summary>
        bool IsNew { get; }

        /// <summary>
        /// Сущность уже сохранена в репозитории.
        /// </summary>
        bool IsCreated { get; }
    }
}
